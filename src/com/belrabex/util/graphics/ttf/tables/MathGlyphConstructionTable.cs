/*
 * Parses a glyph construction record from raw bytes: an offset to a glyph assembly, a variant
 * count, then that many variant records read in sequence from one reader. The result is exposed as
 * a hash that ToString turns into JSON.
 */
namespace com.belrabex.util.graphics.ttf.tables;

using System;
using com.belrabex.std;
using com.belrabex.util.json;
using com.belrabex.util.type;

public class MathGlyphConstructionTable {
	
	public int glyphAssembly;

	public int variantCount;

	public Array<MathGlyphVariantRecord> mathGlyphVariantRecord;
	
	public MathGlyphConstructionTable(Bytes bytes){
		TrueTypeTools t = TrueTypeTools.newReader(bytes);
		glyphAssembly = t.readOffset();
		variantCount = t.readUInt16();
		mathGlyphVariantRecord = new Array<MathGlyphVariantRecord>();
		// Each MathGlyphVariantRecord constructor advances the shared reader, so records must be
		// read right after the count and in this order; a count of zero leaves the array empty.
		for(int i = 0; i < variantCount; i++){
			mathGlyphVariantRecord.push(new MathGlyphVariantRecord(t));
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

		ret.set("glyphAssembly", glyphAssembly);
		ret.set("variantCount", variantCount);
		Array<Object> mathGlyphVariantRecords = new Array<Object>();
		for(int i = 0; i < variantCount ; i++){
			mathGlyphVariantRecords.push(mathGlyphVariantRecord[i].serialize());
		}
		ret.set("mathGlyphVariantRecord", mathGlyphVariantRecords);
		
		return ret;
	}

}
