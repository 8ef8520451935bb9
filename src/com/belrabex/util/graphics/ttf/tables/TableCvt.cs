/*
 * Reads a table of control values as consecutive signed 16-bit FWord values and lists them in a
 * sorted hash for JSON output. readTable must run before serialize, which reads the array that
 * readTable fills.
 */
namespace com.belrabex.util.graphics.ttf.tables {
	using com.belrabex.util.graphics.ttf;
	using com.belrabex.util.json;
	using com.belrabex.util.type;
	using com.belrabex.std;
	
	public class TableCvt : TableTTF {
		
		private int[] controlValues;
		
		public TableCvt(int tag, int checkSum, int offset, int len, Bytes bytes) : base(tag,checkSum,offset,len,bytes) {
		}
		
		public override void readTable() {
			TrueTypeTools tools= TrueTypeTools.newReader(this.bytes);
			// Each value takes 2 bytes, so the count is len / 2 and an odd trailing byte is
			// ignored. For example, a len of 7 gives 3 values.
			int numberCvt= this.len / 2;
			this.controlValues= new int[numberCvt];
			int i= 0;
			while((i < numberCvt)) {
				this.controlValues[i]= tools.readFWord();
				++i;
			}
		}
		
		public override System.String ToString() {
			// The JSon classes are used to make the output prettier.
			com.belrabex.util.json.JSon json= new com.belrabex.util.json.JSon();
			json.setAddNewLines(true);
			return json.encodeObject(this.serialize());
		}
		
		public override Hash<System.Object> serialize() {
			com.belrabex.std.Hash<System.Object> h= new SortedHash<System.Object>();
			h.set("tag",TrueTypeTools.getStringTag(this.tag));
			com.belrabex.std.Array<System.Object> auxControlValues= new com.belrabex.std.Array<System.Object>();
			int i= 0;
			// Values are copied one by one into a library Array so the JSON encoder receives a
			// list of numbers.
			while((i < this.controlValues.Length)) {
				auxControlValues.push(this.controlValues[i]);
				++i;
			}
			h.set("controlValues",auxControlValues);
			return h;
		}
	}
}
