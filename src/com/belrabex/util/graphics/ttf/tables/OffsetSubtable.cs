/*
 * Holds the font's offset subtable: the scaler type, the table count and the three search fields
 * that come before the table directory. validate compares the stored table count with the number
 * of tables the TrueTypeFont actually holds. decreaseNumTables keeps that count in step when a
 * table is dropped. getSize reports the fixed byte length of the record.
 */
namespace com.belrabex.util.graphics.ttf.tables {
	using com.belrabex.std;
	using com.belrabex.util.graphics.ttf;
	using com.belrabex.util.json;
	using com.belrabex.util.type;
	
	public class OffsetSubtable   {
		
		private int scalerType;
		
		private int numTables;
		
		private int searchRange;
		
		private int entrySelector;
		
		private int rangeShift;
		
		public OffsetSubtable(int scalerType, int numTables, int searchRange, int entrySelector, int rangeShift) {
			this.scalerType= scalerType;
			this.numTables= numTables;
			this.searchRange= searchRange;
			this.entrySelector= entrySelector;
			this.rangeShift= rangeShift;
		}
		
		public int getScalerType() {
			return this.scalerType;
		}
		
		public int getNumTables() {
			return this.numTables;
		}
		
		public int getSearchRange() {
			return this.searchRange;
		}
		
		public int getEntrySelector() {
			return this.entrySelector;
		}
		
		public int getRangeShift() {
			return this.rangeShift;
		}
		
		public Hash<System.Object> serialize() {
			com.belrabex.std.Hash<System.Object> h= new SortedHash<System.Object>();
			h.set("scalerType",this.scalerType);
			h.set("numTables",this.numTables);
			h.set("searchRange",this.searchRange);
			h.set("entrySelector",this.entrySelector);
			h.set("rangeShift",this.rangeShift);
			return h;
		}
		
		public override System.String ToString() {
			// The JSon classes are used to make the output prettier.
			com.belrabex.util.json.JSon json= new com.belrabex.util.json.JSon();
			json.setAddNewLines(true);
			return json.encodeObject(this.serialize());
		}
		
		/// <summary>
		/// Passes the actual table count first and the stored count second, with this record's JSON
		/// as context for any report.
		/// </summary>
		public void validate(TrueTypeFont ttf) {
			ttf.checkValidateInt("OffsetSubtable: Field numTables","tables.length","offsetSubtable.getNumTables()",ttf.getTables().Length,this.getNumTables(),this.ToString());
		}
		
		/// <summary>
		/// Always 12, whatever the field values are.
		/// </summary>
		public int getSize() {
			return 12;
		}
		
		/// <summary>
		/// Always 0; this record holds no characters.
		/// </summary>
		public int getNChars() {
			return 0;
		}
		
		/// <summary>
		/// Changes only numTables; searchRange, entrySelector and rangeShift keep their old values.
		/// </summary>
		public void decreaseNumTables() {
			this.numTables--;
		}
	}
}
