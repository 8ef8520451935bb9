/*
 * Reads one variant record, a glyph ID and then a 16-bit advance measurement, from a reader the
 * caller has already positioned, and serializes it as a two-key hash.
 */
namespace com.belrabex.util.graphics.ttf.tables;

using System;
using com.belrabex.std;
using com.belrabex.util.json;
using com.belrabex.util.type;

public class MathGlyphVariantRecord {
	public int variantGlyph;
	public int advanceMeasurement;
	
	/// <summary>
	/// Both reads move t forward, leaving it at the start of the next record.
	/// </summary>
	public MathGlyphVariantRecord(TrueTypeTools t){
		variantGlyph = t.readGlyphID();
		advanceMeasurement = t.readUInt16();
	}
	
	public override String ToString() {
		JSon json = new JSon();
		json.setAddNewLines(true);
		return json.encodeObject(serialize());
	}
	
	public Hash<Object> serialize()
	{
		SortedHash<Object> ret = new SortedHash<Object>();

		ret.set("variantGlyph", variantGlyph);
		ret.set("advanceMeasurement", advanceMeasurement);
		
		return ret;
	}

}
