/*
 * Holds one math value record read from a font: a signed value and a device-table offset, both
 * read in sequence from a TrueTypeTools reader at construction. The record can be turned into a
 * key-value hash or into JSON text built from that hash.
 */
namespace com.belrabex.util.graphics.ttf.tables {
	using com.belrabex.common;
	using com.belrabex.util.graphics.ttf;
	using com.belrabex.util.json;
	using com.belrabex.util.type;
	using com.belrabex.std;
	
	public class MathValueRecord   {
		
		public int value;
		
		public int deviceTable;
		
		/// <summary>
		/// Reads the value before the offset, so the reader must be positioned at the start of the
		/// record.
		/// </summary>
		public MathValueRecord(TrueTypeTools t) {
			this.value= t.readInt16();
			this.deviceTable= t.readOffset();
		}
		
		public override System.String ToString() {
			// The JSon classes are used to make the output prettier.
			com.belrabex.util.json.JSon json= new com.belrabex.util.json.JSon();
			json.setAddNewLines(true);
			return json.encodeObject(this.serialize());
		}
		public Hash<System.Object> serialize() {
			SortedHash<System.Object> h= new SortedHash<System.Object>();
			h.set("value",this.value);
			h.set("deviceTable",this.deviceTable);
			return h;
		}
	}
}
