/*
 * Parses the font header table field by field and exposes the checksum adjustment and the loca
 * offset format. It can also write the same fields back after forcing indexToLocFormat to 1.
 * readTable fills the fields, and reloadBytes writes them in the same order and widths and passes
 * the new bytes to reconstruct, so those two methods must change together. validate rejects any
 * header whose indexToLocFormat is not 1, which is the value reconstructTable sets.
 */
namespace com.belrabex.util.graphics.ttf.tables {
	using com.belrabex.common;
	using com.belrabex.util.graphics.ttf;
	using com.belrabex.util.json;
	using com.belrabex.util.type;
	using com.belrabex.std;
	
	public class TableHead : TableTTF {
		
		private int version;
		
		private int fontRevision;
		
		private int checkSumAdjustment;
		
		private int magicNumber;
		
		private int flags;
		
		private int unitsPerEm;
		
		private long created;
		
		private long modified;
		
		private int xMin;
		
		private int yMin;
		
		private int xMax;
		
		private int yMax;
		
		private int macStyle;
		
		private int lowestRecPPEM;
		
		private int fontDirectionHint;
		
		private int indexToLocFormat;
		
		private int glyphDataFormat;
		
		public TableHead(int tag, int checkSum, int offset, int len, Bytes bytes) : base(tag,checkSum,offset,len,bytes) {
		}
		
		public int getCheckSumAdjustment() {
			return this.checkSumAdjustment;
		}
		
		public int getIndexToLocFormat() {
			return this.indexToLocFormat;
		}
		
		/// <summary>
		/// Fields are read in file order, 54 bytes in all: four 32-bit values, two 16-bit values,
		/// two 64-bit dates, four 16-bit bounds and five 16-bit values.
		/// </summary>
		public override void readTable() {
			TrueTypeTools tools= TrueTypeTools.newReader(this.bytes);
			this.version= tools.readFixed();
			this.fontRevision= tools.readFixed();
			this.checkSumAdjustment= tools.readUInt32();
			this.magicNumber= tools.readUInt32();
			this.flags= tools.readUInt16();
			this.unitsPerEm= tools.readUInt16();
			this.created= tools.readLongDateTime();
			this.modified= tools.readLongDateTime();
			this.xMin= tools.readFWord();
			this.yMin= tools.readFWord();
			this.xMax= tools.readFWord();
			this.yMax= tools.readFWord();
			this.macStyle= tools.readUInt16();
			this.lowestRecPPEM= tools.readUInt16();
			this.fontDirectionHint= tools.readInt16();
			this.indexToLocFormat= tools.readInt16();
			this.glyphDataFormat= tools.readInt16();
		}
		
		public override System.String ToString() {
			// The JSon classes are used to make the output prettier.
			com.belrabex.util.json.JSon json= new com.belrabex.util.json.JSon();
			json.setAddNewLines(true);
			return json.encodeObject(this.serialize());
		}
		
		/// <summary>
		/// Lists bits from bit 0 upward, taking each one by shifting right and masking with 1. For
		/// example, flags 5 with nBits 3 gives "bit0: 1  bit1: 0  bit2: 1  ".
		/// </summary>
		private System.String printBits(int flags, int nBits) {
			StringBuf text= new StringBuf();
			int i= 0;
			while((i < nBits)) {
				text.add("bit" + i + ": ");
				text.add((flags >> i & 1));
				text.add("  ");
				++i;
			}
			return text.ToString();
		}
		
		/// <summary>
		/// Sets indexToLocFormat to 1, the 32-bit loca offset format, and rewrites the header bytes
		/// so the change is stored.
		/// </summary>
		public void reconstructTable() {
			this.indexToLocFormat= 1;
			this.reloadBytes();
		}
		
		/// <summary>
		/// Each field is written with the same width it was read with, so the rewritten table is
		/// again 54 bytes.
		/// </summary>
		private void reloadBytes() {
			TrueTypeTools tools= TrueTypeTools.newWriter();
			tools.writeFixed(this.version);
			tools.writeFixed(this.fontRevision);
			tools.writeUInt32(this.checkSumAdjustment);
			tools.writeUInt32(this.magicNumber);
			tools.writeUInt16(this.flags);
			tools.writeUInt16(this.unitsPerEm);
			tools.writeLongDateTime(this.created);
			tools.writeLongDateTime(this.modified);
			tools.writeFWord(this.xMin);
			tools.writeFWord(this.yMin);
			tools.writeFWord(this.xMax);
			tools.writeFWord(this.yMax);
			tools.writeUInt16(this.macStyle);
			tools.writeUInt16(this.lowestRecPPEM);
			tools.writeInt16(this.fontDirectionHint);
			tools.writeInt16(this.indexToLocFormat);
			tools.writeInt16(this.glyphDataFormat);
			this.reconstruct(tools.getBytes());
		}
		
		/// <summary>
		/// Bit-field values and the magic number are wrapped for hexadecimal output and the
		/// checksum adjustment is printed as unsigned. The other fields are stored as plain
		/// numbers.
		/// </summary>
		public override Hash<System.Object> serialize() {
			com.belrabex.std.Hash<System.Object> h= new SortedHash<System.Object>();
			h.set("tag",TrueTypeTools.getStringTag(this.tag));
			h.set("version",this.version);
			h.set("fontRevision",this.fontRevision);
			h.set("checkSumAdjustment",TrueTypeTools.printUInt32(this.checkSumAdjustment));
			h.set("magicNumber",new JSonIntegerFormat(this.magicNumber,JSonIntegerFormat.HEXADECIMAL));
			h.set("flags",new JSonIntegerFormat(this.flags,JSonIntegerFormat.HEXADECIMAL));
			h.set("unitsPerEm",this.unitsPerEm);
			h.set("created",this.created);
			h.set("modified",this.modified);
			h.set("xMin",this.xMin);
			h.set("yMin",this.yMin);
			h.set("xMax",this.xMax);
			h.set("yMax",this.yMax);
			h.set("macStyle",new JSonIntegerFormat(this.macStyle,JSonIntegerFormat.HEXADECIMAL));
			h.set("lowestRecPPEM",this.lowestRecPPEM);
			h.set("fontDirectionHint",this.fontDirectionHint);
			h.set("indexToLocFormat",this.indexToLocFormat);
			h.set("glyphDataFormat",this.glyphDataFormat);
			return h;
		}
		
		/// <summary>
		/// The check passes only when indexToLocFormat is 1, and the table's JSON text is passed
		/// along for the report.
		/// </summary>
		public override void validate(TrueTypeFont ttf) {
			ttf.checkValidateInt("Table Head: Invalid field indexToLocFormat","indexToLocFormat","1",this.indexToLocFormat,1,this.ToString());
		}
	}
}
