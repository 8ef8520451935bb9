/*
 * Parses the header of a MATH glyph info table: four offsets read in order, each relative to the
 * start of the given buffer. Only the italics-correction and top-accent offsets are followed, each
 * into its own subtable parsed from a slice that starts at that offset. An offset of 0 means the
 * subtable is absent and its field stays null. serialize reports the offsets, the buffer size and
 * whichever subtables exist.
 */
namespace com.belrabex.util.graphics.ttf.tables;

using System;
using com.belrabex.std;
using com.belrabex.util.json;
using com.belrabex.util.type;

public class MathGlyphInfoTable {
	
	/// <summary>
	/// Kept so getSize can report the whole buffer length, including the subtables it contains.
	/// </summary>
	private Bytes bytes;
	
	private MathItalicsCorrectionInfoTable mathItalicsCorrectionInfoTable;
	private MathTopAccentAttachmentTable mathTopAccentAttachmentTable;
	private ExtendedShapeCoverageTable extendedShapeCoverageTable;
	
	
	public int mathItalicsCorrectionInfo;

	public int mathTopAccentAttachment;

	public int extendedShapeCoverage;
	
	public int mathKernInfo;
	
	public int getSize() {
		return bytes.getData().Length;
	}
	
	public MathGlyphInfoTable(Bytes bytes){
		this.bytes = bytes;
		TrueTypeTools t = TrueTypeTools.newReader(bytes);
		this.mathItalicsCorrectionInfo = t.readOffset();
		this.mathTopAccentAttachment = t.readOffset();
		this.extendedShapeCoverage = t.readOffset();
		this.mathKernInfo = t.readOffset();
		if(mathItalicsCorrectionInfo != 0){
			// The slice runs from the offset to the end of the buffer, so the child reader starts
			// at the subtable's first byte.
			Bytes mathItalicsCorrectionBytes = bytes.sub(mathItalicsCorrectionInfo, bytes.Length - mathItalicsCorrectionInfo);
			mathItalicsCorrectionInfoTable = new MathItalicsCorrectionInfoTable(mathItalicsCorrectionBytes);
		}
		if(mathTopAccentAttachment != 0){
			Bytes mathTopAccentAttachmentBytes = bytes.sub(mathTopAccentAttachment, bytes.Length - mathTopAccentAttachment);
			mathTopAccentAttachmentTable = new MathTopAccentAttachmentTable(mathTopAccentAttachmentBytes);
		}
	}
	
	public override String ToString() {
		JSon json = new JSon();
		json.setAddNewLines(true);
		return json.encodeObject(serialize());
	}
	
	public Hash<Object> serialize()
	{
		SortedHash<Object> ret = new SortedHash<Object>();

		ret.set("size", getSize());
		ret.set("mathItalicsCorrectionInfo", mathItalicsCorrectionInfo);
		ret.set("mathTopAccentAttachment", mathTopAccentAttachment);
		ret.set("extendedShapeCoverage", extendedShapeCoverage);
		ret.set("mathKernInfo", mathKernInfo);
		// These null checks mirror the zero-offset cases in the constructor.
		if(mathItalicsCorrectionInfoTable != null){
			ret.set("MathItalicsCorrectionInfoTable", mathItalicsCorrectionInfoTable.serialize());
		}
		if(mathTopAccentAttachmentTable != null){
			ret.set("MathTopAccentAttachmentTable", mathTopAccentAttachmentTable.serialize());
		}
		
		return ret;
	}
			
}
