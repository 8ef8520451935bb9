/*
 * Serves as the base for a font table, holding its tag, checksum, offset, length and raw bytes as
 * read from the table directory. Subclasses override serialize, validate and readTable. They call
 * reconstruct to swap in rebuilt bytes, which also resets the length. calcTableChecksum reads the
 * stored bytes as four-byte words.
 */
namespace com.belrabex.util.graphics.ttf.tables {
	using com.belrabex.common;
	using com.belrabex.system;
	using com.belrabex.util.graphics.ttf;
	using com.belrabex.util.json;
	using com.belrabex.util.type;
	using com.belrabex.std;
	
	public class TableTTF   {
		
		public int tag;
		
		public int checkSum;
		
		public int offset;
		
		public int len;
		
		public Bytes bytes;
		
		public TableTTF(int tag, int checkSum, int offset, int len, Bytes bytes) {
			this.tag= tag;
			this.checkSum= checkSum;
			this.offset= offset;
			this.len= len;
			this.bytes= bytes;
		}
		
		public void setBytes(Bytes b) {
			this.bytes= b;
		}
		
		public Bytes getBytes() {
			return this.bytes;
		}
		
		public int getTag() {
			return this.tag;
		}
		
		public int getCheckSum() {
			return this.checkSum;
		}
		
		public int getOffset() {
			return this.offset;
		}
		
		public int getLen() {
			return this.len;
		}
		
		public string getStringTag() {
			return TrueTypeTools.getStringTag(this.tag);
		}
		
		public override System.String ToString() {
			// The JSon classes are used to make the output prettier.
			com.belrabex.util.json.JSon json= new com.belrabex.util.json.JSon();
			json.setAddNewLines(true);
			return json.encodeObject(this.serialize());
		}
		
		/// <summary>
		/// The table is read as whole four-byte words. When len is not a multiple of 4, the bytes
		/// are first copied into a buffer rounded up to the next multiple. For example, len 10
		/// gives a 12-byte copy and three reads, at 0, 4 and 8. A len of 0 returns 0.
		/// </summary>
		public int calcTableChecksum() {
			int sum= 0;
			int nquads= 0;
			TrueTypeTools tools;
			if(((this.len % 4) != 0)) {
				byte[] tableCopy= Bytes.alloc(((this.len + 3) & -4)).getData();
				TrueTypeTools.copyBytes(tableCopy,this.bytes.getData(),0,this.len);
				tools= TrueTypeTools.newReader(Bytes.ofData(tableCopy));
			}
			else {
				tools= TrueTypeTools.newReader(this.bytes);
			}
			while((nquads < this.len)) {
				sum += tools.readUInt32();
				nquads += 4;
			}
			return sum;
		}
		
		/// <summary>
		/// Replaces the bytes and sets len to the array length; offset and checkSum are left
		/// unchanged.
		/// </summary>
		public void reconstruct(byte[] b) {
			this.reconstructImpl(Bytes.ofData(b),b.Length);
		}
		
		public void reconstructImpl(Bytes bytes, int len) {
			this.bytes= bytes;
			this.len= len;
		}
		
		public void setOffset(int offset) {
			this.offset= offset;
		}
		
		/// <summary>
		/// Emits the tag as text and the raw bytes as Base64. TableGlyf overrides this to list its
		/// glyphs instead.
		/// </summary>
		public virtual Hash<System.Object> serialize() {
			com.belrabex.std.Hash<System.Object> h= new SortedHash<System.Object>();
			h.set("tag",TrueTypeTools.getStringTag(this.tag));
			com.belrabex.system.Base64 bb= new com.belrabex.system.Base64();
			Bytes bytesBase64= bb.encodeBytes(this.bytes);
			h.set("bytes",bytesBase64.ToString());
			return h;
		}
		
		/// <summary>
		/// Does nothing here; subclasses such as TableGlyf override it to check themselves against
		/// other tables of the font.
		/// </summary>
		public virtual void validate(TrueTypeFont ttf) {
		}
		
		public virtual void readTable() {
		}
	}
}
