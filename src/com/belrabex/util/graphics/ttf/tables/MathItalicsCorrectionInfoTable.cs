/*
 * Reads a coverage offset followed by a count of MathValueRecord entries from a buffer that begins
 * at the subtable, and serializes them for JSON output.
 */
namespace com.belrabex.util.graphics.ttf.tables;

using System;
using com.belrabex.std;
using com.belrabex.util.json;
using com.belrabex.util.type;

public class MathItalicsCorrectionInfoTable {

	public int coverage;
	public int italicsCorrectionCount;
	public Array<MathValueRecord> italicsCorrection;
	
	public MathItalicsCorrectionInfoTable(Bytes bytes){
		TrueTypeTools t = TrueTypeTools.newReader(bytes);
		coverage = t.readOffset();
		italicsCorrectionCount = t.readUInt16();
		italicsCorrection = new Array<MathValueRecord>();
		// Records share the reader, so each starts where the previous one ended; a count of 0
		// leaves the list empty.
		for(int i = 0; i < italicsCorrectionCount; i++){
			italicsCorrection.push(new MathValueRecord(t));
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

		ret.set("coverage", coverage);
		ret.set("italicsCorrectionCount", italicsCorrectionCount);
		Array<Object> italicsCorrections = new Array<Object>();
		// Iterates by italicsCorrectionCount, which equals the list length as the constructor
		// builds it.
		for(int i = 0; i < italicsCorrectionCount; i++){
			MathValueRecord valueRecord = italicsCorrection[i];
			italicsCorrections.push(valueRecord.serialize());
		}
		ret.set("italicsCorrection", italicsCorrections);
		
		return ret;
	}


}
