/*
 * Reads a top-accent coverage offset, a count and that many MathValueRecord entries from a buffer
 * starting at the subtable, as sliced by MathGlyphInfoTable, and serializes them for JSON output.
 */
namespace com.belrabex.util.graphics.ttf.tables;

using System;
using com.belrabex.std;
using com.belrabex.util.json;
using com.belrabex.util.type;

public class MathTopAccentAttachmentTable {
	
	public int topAccentCoverage;
	
	public int topAccentAttachmentCount;
	
	public Array<MathValueRecord> topAccentAttachment;
	
	public MathTopAccentAttachmentTable(Bytes bytes){
		TrueTypeTools t = TrueTypeTools.newReader(bytes);
		topAccentCoverage = t.readOffset();
		topAccentAttachmentCount = t.readUInt16();
		topAccentAttachment = new Array<MathValueRecord>();
		// Records are read back to back from the shared reader, each starting where the previous
		// one ended.
		for(int i = 0; i < topAccentAttachmentCount ; i++){
			topAccentAttachment.push(new MathValueRecord(t));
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

		ret.set("topAccentCoverage", topAccentCoverage);
		ret.set("topAccentAttachmentCount", topAccentAttachmentCount);
		Array<Object> topAccentAttachments = new Array<Object>();
		// Bounded by the stored count, which equals the list length after construction.
		for(int i = 0; i < topAccentAttachmentCount; i++){
			MathValueRecord valueRecord = topAccentAttachment[i];
			topAccentAttachments.push(valueRecord.serialize());
		}
		
		ret.set("topAccentAttachment", topAccentAttachments);
		return ret;
	}


}
