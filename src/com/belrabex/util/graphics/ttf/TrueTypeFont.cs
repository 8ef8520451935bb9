/*
 * Reads a TrueType or OpenType font from raw bytes into a table directory header plus a list of
 * parsed tables, and can cut the font down to a set of character codes. It can then write the
 * result back out as font bytes, Base64 text, a PostScript Type42 font, or PDF TrueType and
 * CIDFontType2 font objects. The list `tables` and the map `tablesIndex` from tag to list position
 * are shared state. Every method that adds, removes or reorders tables keeps the two in step.
 * Subsetting and output depend on `load` having run first, because `load` builds the header and
 * parses the tables that depend on each other.
 */
namespace com.belrabex.util.graphics.ttf{using com.belrabex.util.graphics.ttf.tables;using com.belrabex.util.json;using com.belrabex.system;using com.belrabex.std;
	using System;
	using System.Text;
	using StringBuf = com.belrabex.std.StringBuf;
	using ArrayInt = com.belrabex.std.ArrayInt;
	using Bytes = com.belrabex.std.Bytes;
	using StringTools = com.belrabex.std.StringTools;
	using Utf8 = com.belrabex.system.Utf8;
	using Base64 = com.belrabex.system.Base64;
public class TrueTypeFont {
	
	/// <summary>
	/// Header of the table directory: scaler type, table count, searchRange, entrySelector and
	/// rangeShift. It stays null after loadSimple and loadOpenType, which record only tables.
	/// </summary>
	private OffsetSubtable offsetSubtable;
	private Array<TableTTF> tables;
	/// <summary>
	/// Maps a four-character tag string to the table's position in `tables`, so `getTable` depends
	/// on both being rebuilt together.
	/// </summary>
	private Hash<int> tablesIndex;
	/// <summary>
	/// Bytes per table directory record: tag, checksum, offset and length, four bytes each.
	/// </summary>
	private int tableRecodEntrySize = 16;
	
	public TrueTypeFont() {
		this.tables = new Array<TableTTF>();
		this.tablesIndex = new Hash<int>();
	}

	public int getSize() {
		// Adds the header size to each table's byte length; directory records and alignment
		// padding are not counted here.
		int res = this.offsetSubtable.getSize();
		for(int i = 0; i < this.tables.Length; i++) {
			res += this.tables[i].getBytes().Length;
		}
		return res;
	}

	public Array<TableTTF> getTables() {
		return this.tables;
	}
	
	public void printTablesBasicInformation() {
		Console.WriteLine(this.offsetSubtable);
		for(int i = 0; i < this.tables.Length; i++) {
			TableTTF table = this.tables[i];
			Console.WriteLine(("[" + TrueTypeTools.getStringTag(table.getTag()) + " len:" + table.getLen() + " offset: " + table.getOffset() + " checkSum: " + table.getCheckSum() + "]"));
		}
	}
	
	public String getName() {
		TableName name = this.getTableName();
		if(name == null)
			return null;
		return name.getName();
	}

	
	public String getVersion() {
		TableName name = this.getTableName();
		if(name == null)
			return null;
		return name.getVersion();
	}

	public String getLicense() {
		TableName name = this.getTableName();
		if(name == null)
			return null;
		return name.getLicense();
	}

	public int getNChars() {
		return this.getTableCmap().getNChars();
	}

	public int[] getChars() {
		return this.getTableCmap().getChars();
	}

	private int getGlyphIndex(int characterCode) {
		return this.getTableCmap().getGlyphIndex(characterCode);
	}

	/// <summary>
	/// Lightweight load that keeps only the name and cmap tables, parsing each one as it is met;
	/// the header fields are read only to move the reader past them.
	/// </summary>
	public void loadSimple(Bytes bytes) {
		TrueTypeTools reader = TrueTypeTools.newReader(bytes);
		this.offsetSubtable = null;
		int scalerType = reader.readUInt32();
		int numTables = reader.readUInt16();
		scalerType = reader.readUInt16();
		scalerType = reader.readUInt16();
		scalerType = reader.readUInt16();
		TableTTF t;
		int tablesSize = 0;
		// Position counter for tablesIndex advances only when a table is kept, so indexes match
		// positions in `tables`.
		for(int i = 0; i < numTables; ++i) {
			int tag = reader.readUInt32();
			int checkSum = reader.readUInt32();
			int offset = reader.readUInt32();
			int len = reader.readUInt32();
			t = null;
			String tagString = TrueTypeTools.getStringTag(tag);
			Bytes tbytes = this.subTableBytes(bytes, offset, len);
			if(tagString.Equals("name")) {
				t = new TableName(tag, checkSum, offset, len, tbytes);
				this.readName((TableName)t);
			}
			else if(tagString.Equals("cmap")) {
				t = new TableCmap(tag, checkSum, offset, len, tbytes);
				this.readCmap((TableCmap)t);
			}
			if(t != null) {
				this.tables.push(t);
				this.tablesIndex.set(tagString, tablesSize);
				tablesSize++;
			}
		}
	}
	
	/** load informatino from OpenType Layout */
	public void loadOpenType(Bytes bytes) {
		// Same directory walk as loadSimple, but every table is kept as a generic TableTTF and
		// only MATH is parsed.
		TrueTypeTools reader = TrueTypeTools.newReader(bytes);
		this.offsetSubtable = null;
		int scalerType = reader.readUInt32();
		int numTables = reader.readUInt16();
		scalerType = reader.readUInt16();
		scalerType = reader.readUInt16();
		scalerType = reader.readUInt16();
		TableTTF t;
		int tablesSize = 0;
		for(int i = 0; i < numTables; ++i) {
			// tTableRecord
			int tag = reader.readUInt32();
			int checkSum = reader.readUInt32();
			int offset = reader.readUInt32();
			int len = reader.readUInt32();
			String tagString = TrueTypeTools.getStringTag(tag);
			Bytes tbytes = this.subTableBytes(bytes, offset, len);
			t = new TableTTF(tag, checkSum, offset, len, tbytes);
			if(tagString.Equals("MATH")) {
				t = new TableMATH(tag, checkSum, offset, len, tbytes);
				this.readMath((TableMATH) t);
			}
			if(t != null) {
				this.tables.push(t);
				this.tablesIndex.set(tagString, tablesSize);
				tablesSize++;
			}
		}
	}
	
	/// <summary>
	/// Full load: builds the header, wraps each directory entry in its typed table class, then
	/// parses the tables that depend on others and validates the whole font.
	/// </summary>
	public void load(Bytes bytes) {
		TrueTypeTools reader = TrueTypeTools.newReader(bytes);
		int scalerType = reader.readUInt32();
		int numTables = reader.readUInt16();
		int searchRange = reader.readUInt16();
		int entrySelector = reader.readUInt16();
		int rangeShift = reader.readUInt16();
		this.offsetSubtable = new OffsetSubtable(scalerType, numTables, searchRange, entrySelector, rangeShift);
		int hmtxPos = -1;
		int locaPos = -1;
		int glyfPos = -1;
		int idx = 0;
		// Tables that parse on their own (name, cmap, cvt, head, hhea, maxp) are read immediately.
		// Only the positions of glyf, hmtx and loca are noted, because they need values from head,
		// hhea and maxp, which may come later in the directory.
		for(int i = 0; i < numTables; ++i) {
			int tag = reader.readUInt32();
			int checkSum = reader.readUInt32();
			int offset = reader.readUInt32();
			int len = reader.readUInt32();
			String tagString = TrueTypeTools.getStringTag(tag);
			Bytes tbytes = this.subTableBytes(bytes, offset, len);
			TableTTF t;
			if(tagString.Equals("name")) {
				t = new TableName(tag, checkSum, offset, len, tbytes);
				this.readName((TableName)t);
				} else if(tagString.Equals("cmap")) {
				t = new TableCmap(tag, checkSum, offset, len, tbytes);
				this.readCmap((TableCmap)t);
				} else if(tagString.Equals("glyf")) {
				t = new TableGlyf(tag, checkSum, offset, len, tbytes);
				glyfPos = idx;
				} else if(tagString.Equals("cvt ")) {
				t = new TableCvt(tag, checkSum, offset, len, tbytes);
				this.readCvt((TableCvt) t);
				} else if(tagString.Equals("head")) {
				t = new TableHead(tag, checkSum, offset, len, tbytes);
				this.readHead((TableHead)t);
				} else if(tagString.Equals("hhea")) {
				t = new TableHhea(tag, checkSum, offset, len, tbytes);
				this.readHhea((TableHhea)t);
				} else if(tagString.Equals("hmtx")) {
				t = new TableHmtx(tag, checkSum, offset, len, tbytes);
				hmtxPos = idx;
				} else if(tagString.Equals("loca")) {
				t = new TableLoca(tag, checkSum, offset, len, tbytes);
				locaPos = idx;
				} else if(tagString.Equals("maxp")) {
				t = new TableMaxp(tag, checkSum, offset, len, tbytes);
				this.readMaxp((TableMaxp)t);
				} else {
				t = new TableTTF(tag, checkSum, offset, len, tbytes);
			}
			this.tables.push(t);
			this.tablesIndex.set(tagString, idx);
			idx++;
		}
		
		//Reads which needs previous tables such Hmtx, Loca, Glyf
		if(hmtxPos == -1 || locaPos == -1 || glyfPos == -1)
			throw new Error("Missing required table: hmtx, loca or glyf");
		// Order matters: hmtx needs hhea and maxp, loca needs head and maxp, and glyf needs the
		// offsets that readLoca has just produced.
		this.readHmtx((TableHmtx)this.tables[hmtxPos]);
		this.readLoca((TableLoca)this.tables[locaPos]);
		this.readGlyf((TableGlyf)this.tables[glyfPos]);
			
		this.validate();
	}
	
	/// <summary>
	/// Looks the tag up in tablesIndex and indexes `tables`, so a stale index after a removal would
	/// return the wrong table.
	/// </summary>
	private TableTTF getTable(String tag) {
		return this.tables[this.tablesIndex.get(tag)];
	}

	private Bytes subTableBytes(Bytes bytes, int offset, int len) {
		// The bound is written as offset > Length - len so that offset + len cannot overflow.
		// Example: data length 1000, offset 990, len 20 gives 990 > 980, so it throws.
		if(offset < 0 || len < 0 || offset > bytes.Length - len)
			throw new Error("Table out of font data bounds: offset " + offset + ", len " + len);
		return bytes.sub(offset, len);
	}

	private int[] getOffsets() {
		return this.getTableLoca().getOffsets();
	}

	private int getIndexToLocFormat() {
		return this.getTableHead().getIndexToLocFormat();
	}

	private int getNumOfLongHorMetrics() {
		return this.getTableHhea().getNumOfLongHorMetrics();
	}

	private int getNumGlyphs() {
		return this.getTableMaxp().getNumGlyphs();
	}

	private void readGlyf(TableGlyf tableGlyf) {
		int numGlyphs = this.getNumGlyphs();
		int[] offsets = this.getOffsets();
		tableGlyf.readGlyfTable(offsets, numGlyphs);
	}

	private void readLoca(TableLoca tableLoca) {
		int indexToLocFormat = this.getIndexToLocFormat();
		int numGlyphs = this.getNumGlyphs();
		tableLoca.readLocaTable(indexToLocFormat, numGlyphs);
	}

	private void readHead(TableHead tableHead) {
		tableHead.readTable();
	}

	private void readHmtx(TableHmtx tableHmtx) {
		int numOfLongHorMetrics = this.getNumOfLongHorMetrics();
		int numGlyphs = this.getNumGlyphs();
		tableHmtx.readHmtxTable(numOfLongHorMetrics, numGlyphs);
	}

	private void readMaxp(TableMaxp tableMaxp) {
		tableMaxp.readTable();
	}

	private void readHhea(TableHhea tableHhea) {
		tableHhea.readTable();
	}

	private void readName(TableName tableName) {
		tableName.readTable();
	}
	
	private void readMath(TableMATH tableMath) {
		tableMath.readTable();
	}
	
	private void readCmap(TableCmap tableCmap) {
		tableCmap.readTable();
	}

	private void readCvt(TableCvt tableCvt) {
		tableCvt.readTable();
	}

	/// <summary>
	/// Produces a JSON-ready list: the header first when present, then one entry per table in
	/// directory order.
	/// </summary>
	public Array<Object> serialize() {
		Array<Object> json = new Array<Object>();
		if(this.offsetSubtable != null) {
			json.push(this.offsetSubtable.serialize());
		}
		for(int i = 0; i < this.tables.Length; i++)
			json.push(this.tables[i].serialize());
		return json;
	}

	public override String ToString() {
		JSon json = new JSon();
		json.setAddNewLines(true);
		return json.encodeObject(this.serialize());
	}

	public void writeFont(String file) {
		this.validate();
		Bytes data = this.getBytes();
		Storage.newStorage(file).writeBinary(data.getData());
	}

	/// <summary>
	/// Writes a 12-byte header (one uint32, four uint16), then one 16-byte record per table, then
	/// each table's bytes in the same order.
	/// </summary>
	public Bytes getBytes() {
		TrueTypeTools writer = TrueTypeTools.newWriter();
		writer.writeUInt32(this.offsetSubtable.getScalerType());
		writer.writeUInt16(this.offsetSubtable.getNumTables());
		writer.writeUInt16(this.offsetSubtable.getSearchRange());
		writer.writeUInt16(this.offsetSubtable.getEntrySelector());
		writer.writeUInt16(this.offsetSubtable.getRangeShift());
		for(int i = 0; i < this.tables.Length; i++) {
			writer.writeUInt32(this.tables[i].getTag());
			writer.writeUInt32(this.tables[i].getCheckSum());
			writer.writeUInt32(this.tables[i].getOffset());
			writer.writeUInt32(this.tables[i].getLen());
		}
		for(int i = 0; i < this.tables.Length; i++) {
			writer.writeBytes(this.tables[i].getBytes());
			int j = 0;
			// Pads with zeros until offset + len + j is a multiple of 4. Example: offset 60, len
			// 54 ends at 114, 114 % 4 = 2, so two zero bytes are written. This matches the aligned
			// offsets that reloadOffsets assigns.
			while((j + this.tables[i].getOffset() + this.tables[i].getLen()) % 4 > 0) {
				writer.writeByte(0);
				j++;
			}
		}
		return Bytes.ofData(writer.getBytes());
	}	
	
	public void printTable(String tag) {
		Console.WriteLine(this.getTable(tag));
	}

	private void removeTable(String tag) {
		// Save pos and remove table
		int pos = -1;
		// No break, so if a tag appears twice the last matching position is the one removed.
		for(int j = 0; j < this.tables.Length; j++) {
			if(TrueTypeTools.getStringTag(this.tables[j].getTag()).Equals(tag)) {
				pos = j;
			}
		}
		if(!(pos == -1)) {
			// Splicing shifts every later table down one slot, which is why numTables is
			// decremented and tablesIndex is rebuilt from scratch afterwards.
			this.tables.splice(pos, 1);
			// Decrease numTables Offsubtable
			this.offsetSubtable.decreaseNumTables();
			// Reload tablesIndex
			this.tablesIndex = new Hash<int>();
			for(int j = 0; j < this.tables.Length; j++) {
				String tagJ = TrueTypeTools.getStringTag(this.tables[j].getTag());
				this.tablesIndex.set(tagJ, j);
			}
		}
	}
	
	/**
	 * It reloads offsets since it has been removed some tables
	 */
	private void reloadOffsets() {
		// The first table starts after the header and all directory records. Each later offset is
		// the previous offset plus the previous length, rounded up to a multiple of 4. Example:
		// header size 12 with 9 tables gives 156; a first table of length 54 puts the next one at
		// 210, rounded to 212.
		int offset = this.offsetSubtable.getNumTables() * this.tableRecodEntrySize + this.offsetSubtable.getSize();
		int previousLen = 0;
		for(int j = 0; j < this.tables.Length; j++) {
			offset += previousLen;
			while(offset % 4 > 0 ) {
				offset ++;
			}			
			this.tables[j].setOffset(offset);
			previousLen = this.tables[j].getLen();
		}
			
	}
	
	/// <summary>
	/// Rebuilds the glyph-related tables so that only the glyphs for the requested codes remain;
	/// characterCodes is edited in place and reused by callers.
	/// </summary>
	private void reduceGlyphs(ArrayInt characterCodes) {
		
		TableCmap cmap = this.getTableCmap();
		TableLoca loca = this.getTableLoca();
		TableGlyf glyf = this.getTableGlyf();
		TableHmtx hmtx = this.getTableHmtx();
		TableHead head = this.getTableHead();
		TableHhea hhea = this.getTableHhea();		
		TableMaxp maxp = this.getTableMaxp();
		
		
		// Delete empty glyphs -> create characterMissings
		ArrayInt characterMissings = new ArrayInt();
		for(int i = 0; i < characterCodes.Length; i++) {
			int charCode = characterCodes[i];
			// Drops codes below 32, codes from 127 to 160 and code 173. Example: 10 and 150 are
			// removed, while 65 and 200 stay.
			if(((charCode < 32 || charCode >= 127) && charCode <= 160 || charCode == 173)) {
				characterMissings.push(charCode);
			}
		}
		for(int i = 0; i < characterMissings.Length; i++) {
			characterCodes.removeElement(characterMissings[i]);
		}
		// Get all the glyf necessary for the chars
		ArrayInt characterNotFound = new ArrayInt();		
		ArrayInt glyfIndexes = new ArrayInt();		
		for(int i = 0; i < characterCodes.Length; i++) {
			int glyphIndex = cmap.getGlyphIndex(characterCodes[i]);			
			// A glyph index of -1 means cmap has no mapping for the code; such codes are removed
			// so that characterCodes and glyfIndexes stay the same length and in the same order.
			if(glyphIndex == -1) {
				characterNotFound.push(characterCodes[i]);
			} else {
				glyfIndexes.push(glyphIndex);
			}
		}

		if(characterNotFound.Length > 0) {
			for(int i = 0; i < characterNotFound.Length; i++) {
				characterCodes.removeElement(characterNotFound[i]);			
			}
		}
		

		int[] reversemap = new int[glyfIndexes.Length];
		int[] newglyphs = new int[glyfIndexes.Length];
		for (int i = 0; i < glyfIndexes.Length; i++) {           // Save values in a new list for some methods
			newglyphs[i] = glyfIndexes[i];
			// New glyph ids are numbered from 1 in sorted code order, leaving id 0 free. Example:
			// codes 65, 66 map to new ids 1, 2.
			reversemap[i] = (i+1);
		}
		
		// Order matters: hhea takes its metric count from the rebuilt hmtx, and loca needs glyph
		// lengths from the rebuilt glyf plus the index format from head.
		hmtx.reconstructTable(newglyphs);
		cmap.reconstructTable(characterCodes, reversemap);
		glyf.reconstructTable(newglyphs);
		head.reconstructTable();
		loca.reconstructTable(glyf.getLenOfGlyphs(), this.getIndexToLocFormat());
		hhea.reconstructTable(hmtx.getNumOfLongHorMetrics());
		// Glyph count is the kept characters plus the glyph in slot 0.
		maxp.reconstructTable(characterCodes.Length + 1);
	}

	/// <summary>
	/// Sorts the codes before reduction, so the new glyph ids follow ascending code order; offsets
	/// are recomputed afterwards because table lengths changed.
	/// </summary>
	public void subsetFontImpl(ArrayInt characterCodes) {
		if(characterCodes.Length > -1) {
			characterCodes.sort(null);
			this.reduceGlyphs(characterCodes);
			this.reloadOffsets();
		}
	}
	
	/**
	 * Prepare to convert the font to PDF TrueType or CID Type2 
	 * 
	 */
	private void removeTablesForPDF() {
		// Keeps only head, hhea, hmtx, loca, prep, glyf, cvt and maxp; every other tag is
		// collected and removed.
		Array<String> tablesToRemove = new Array<String>();
		for(int i = 0; i < this.tables.Length; i++) {
			TableTTF t = this.tables[i];
			if(!t.getStringTag().Equals("head") && !t.getStringTag().Equals("hhea") 
					 && !t.getStringTag().Equals("hmtx") && !t.getStringTag().Equals("loca")
						&& !t.getStringTag().Equals("prep") && !t.getStringTag().Equals("glyf")
							&& !t.getStringTag().Equals("cvt ") && !t.getStringTag().Equals("maxp")) {
				tablesToRemove.push(t.getStringTag());
			}					
		}
		this.removeTablesAndReloadOffset(tablesToRemove);
	}

	private void removeTablesForType42() {
		// Same as the PDF filter but also keeps fpgm.
		Array<String> tablesToRemove = new Array<String>();
		for(int i = 0; i < this.tables.Length; i++) {
			TableTTF t = this.tables[i];
			if(!t.getStringTag().Equals("head") && !t.getStringTag().Equals("hhea") 
					 && !t.getStringTag().Equals("hmtx") && !t.getStringTag().Equals("loca")
					 && !t.getStringTag().Equals("prep") && !t.getStringTag().Equals("fpgm") 
						&& !t.getStringTag().Equals("glyf") && !t.getStringTag().Equals("cvt ")
							&& !t.getStringTag().Equals("maxp")) {
				tablesToRemove.push(t.getStringTag());
			}					
		}
		this.removeTablesAndReloadOffset(tablesToRemove);
	}

	/// <summary>
	/// Offsets are recomputed once after all removals rather than after each one.
	/// </summary>
	private void removeTablesAndReloadOffset(Array<String> tablesToRemove) {
		for(int j = 0; j < tablesToRemove.Length; j++) {
			this.removeTable(tablesToRemove[j]);
		}
		this.reloadOffsets();
	}
	
	
	/**
	 * Debug purpose (just for programmers not users) In this way we could check tables
	 */
	public void writeHTML(String json, String filename) {
		// Builds a standalone page that embeds the JSON as a script variable and pretty-prints it
		// with coloured keys and values.
		String html = "" + "<!DOCTYPE html><html><head><meta charset=utf-8>" + "<meta http-equiv=X-UA-Compatible content=\"IE=edge\">" + "<title></title><style>" + "pre{background-color:#f8f8ff;border:1px solid silver;padding:10px 20px;margin:20px}" + ".json-key{color:brown}" + ".json-value{color:navy}" + ".json-string{color:olive}" + "</style>" + "<script src=http://ajax.googleapis.com/ajax/libs/jquery/1.11.2/jquery.min.js></script>" + "<body>" + "<pre><code id=planets></code></pre>" + "<script>" + "if(!library)var library={};" + "library.json={" + "replacer:function(a,r,e,s,n){" + "var l=\"<span class=json-key>\",t=\"<span class=json-value>\",p=\"<span class=json-string>\",i=r||\"\";return e&&(i=i+l+e.replace(/[\": ]/g,\"\")+\"</span>: \"),s&&(i=i+('\"'==s[0]?p:t)+s+\"</span>\"),i+(n||\"\")" + "}," + "prettyPrint:function(a){" + "var r=/^( *)(\"[\\w]+\": )?(\"[^\"]*\"|[\\w.+-]*)?([,[{])?$/gm;" + "return JSON.stringify(a,null,3).replace(/&/g,\"&amp;\").replace(/\\\\\"/g,\"&quot;\").replace(/</g,\"&lt;\").replace(/>/g,\"&gt;\").replace(r,library.json.replacer)" + "}};" + "var planets=" + json + ";" + "$(\"#planets\").html(library.json.prettyPrint(planets));" + "</script>";
		Storage storage = Storage.newStorage(filename + ".html");
		storage.write(html);
	}
	
	/** 
	 * Print in Base64 
	 * It is algo posible to print in Hex since it was implemented, but data should be get from Bytes
	 * */
	private String toBase64() {
		// Encodes the full output of getBytes, so the header must be present.
		Bytes data = this.getBytes();
		Base64 b64 = new Base64();
		data = b64.encodeBytes(data);
		return data.ToString();
	}

	
	/** Static Methods **/
	public static TrueTypeFont subsetFont(Bytes bytes, ArrayInt characterCodes) {
		// Loads and subsets a font, returning the instance so callers can choose the output
		// format.
		TrueTypeFont ttf = new TrueTypeFont();
		ttf.load(bytes);	
		ttf.subsetFontImpl(characterCodes);
		return ttf;
	}
	
	public static String subsetFontToBase64(Bytes bytes, ArrayInt characterCodes) {			
		return subsetFont(bytes, characterCodes).toBase64();
	}
	
	/**
	 * Method to embbed fonts, especially in SVG images files (base64)
	 */
	public static String subsetFontForSVG(Bytes bytes, ArrayInt characterCodes) {
		TrueTypeFont ttf = new TrueTypeFont();
		ttf.load(bytes);
		ttf.subsetFontImpl(characterCodes);
		return ttf.toBase64();
	}
	
	public static String subsetFontToType42(Bytes bytes, ArrayInt characterCodes, String newFontName) {			
		return subsetFont(bytes, characterCodes).toType42(newFontName);
	}
	
	/// <summary>
	/// Tables are not removed here, unlike the CIDFontType2 path. numberOfChars is the count after
	/// reduceGlyphs has pruned characterCodes.
	/// </summary>
	public static PDFTrueTypeFont embedFontToPDFTrueTypeFont(Bytes bytes, String fontName, ArrayInt characterCodes) {
		TrueTypeFont ttf = new TrueTypeFont();
		ttf.load(bytes);
		ttf.subsetFontImpl(characterCodes);
		return ttf.toPDFTrueTypeFont(fontName, characterCodes.Length);
	}
	
	public static PDFCIDFontType2 embedFontToPDFCIDFontType2(Bytes bytes, String fontName, ArrayInt characterCodes) {
		TrueTypeFont ttf = new TrueTypeFont();
		ttf.load(bytes);
		ttf.subsetFontImpl(characterCodes);
		// Table removal must come after subsetting, because reduceGlyphs reads cmap, which the PDF
		// filter removes.
		ttf.removeTablesForPDF();
		return ttf.toPDFCIDFontType2(fontName, characterCodes.Length);
	}
	
	public void writeForDebug() {
		this.writeJSon("JsonSubsetedFontJava");
		Storage.newStorage("LOG_JAVA.txt").write(this.ToString());
	}

	public String getCmapFormat() {
		return this.getTableCmap().getCmapFormat();
	}

	public TableCmap getTableCmap() {
		return (TableCmap)this.getTable("cmap");
	}
	public TableHead getTableHead() {
		return (TableHead)this.getTable("head");
	}
	public TableMaxp getTableMaxp() {			
		return (TableMaxp)this.getTable("maxp");
	}
	public TableHhea getTableHhea() {
		return (TableHhea)this.getTable("hhea");
	}
	public TableGlyf getTableGlyf() {
		return (TableGlyf)this.getTable("glyf");
	}
	public TableName getTableName() {
		return (TableName)this.getTable("name");
	}
	public TableLoca getTableLoca() {
		return (TableLoca)this.getTable("loca");
	}
	
	private TableHmtx getTableHmtx() {
		return (TableHmtx)this.getTable("hmtx");
	}

	
	/** VALIDATION  */
	public void validate() {
		this.offsetSubtable.validate(this);
		for(int i = 0; i < this.tables.Length; i++) {
			this.tables[i].validate(this);
		}
	}

	/// <summary>
	/// Throws an error whose message lists both labelled values and the table text when the two
	/// integers differ.
	/// </summary>
	public void checkValidateInt(String mis, String firstVar, String secondVar, int a, int b, String table) {
		if(a != b)
			throw new Error((mis + "\n   *" + firstVar + ": " + a + "\n   *" + secondVar + ": " + b + "\n" + table));
	}
	
	/**
	 *  Write Json
	 */
	public void writeJSon(String fileName) {
		JSon encoder = new JSon();
		encoder.setAddNewLines(true);
		String json = encoder.encodeObject(this.serialize());
		this.writeHTML(json, fileName);
	}
	
	private String constraintLineLength(String s) {
		// Inserts CRLF before every 62nd character. Example: a 130-character string is broken
		// before positions 62 and 124, giving lines of 62, 62 and 6 characters.
		String res = "";
		int max_width_line = 62;
		for(int i = 0; i < s.Length; i++) {
			if(i > 0 && i % max_width_line == 0)
				res += "\r\n";
			res += s[i];
		}
		return res;
	}
	
	private int[] getAdvanceWidths() {
		return this.getTableHmtx().getAdvanceWidths();
	}	
	
	/** 
	 * Generate a six-letter name e.g. "AAAAAA" 
	 * 
	 * PDF has "/BaseFont" like "/BaseFont /AAAAAA+FontName " where
	 * FontName is the font name
	 */
	private String getSubsetTag(int nChars) {
		// The count is capped at 22, so the letter runs from 'A' to 'W', repeated six times.
		// Example: nChars 3 gives "DDDDDD".
		StringBuf sb = new StringBuf();
		if(nChars > 22)
			nChars = 22;
		for(int i = 0; i < 6; i++) {
			sb.add(Utf8.uchr('A' + nChars));
		}
		return sb.ToString();
	}
	
	
	/**
	 * http://www.adobe.com/content/dam/Adobe/en/devnet/font/pdfs/5092.Font_Embedding.pdf
	 * http://www.adobe.com/content/dam/Adobe/en/devnet/font/pdfs/5181.FontSub.pdf
	 * http://www.adobe.com/devnet/font.html
	 * */
	public PDFTrueTypeFont toPDFTrueTypeFont(String fontName, int numberOfChars) {
		// The base font name is the six-letter tag, a plus sign, then the given name.
		String baseFont = this.getSubsetTag(numberOfChars) + '+' + fontName;
		PDFTrueTypeFont pdfTrueTypeFont = new PDFTrueTypeFont();
		pdfTrueTypeFont.setBaseFont(baseFont);
		int[] chars = this.getChars();
		int numChars = chars.Length;
		pdfTrueTypeFont.setFirstChar(chars[0]);
		// The last character is taken from the second-to-last entry of chars, and the ToUnicode
		// loop below also stops one entry early, so the final entry of chars is left out of both.
		pdfTrueTypeFont.setLastChar(chars[numChars - 2]);
		int[] ws = this.getAdvanceWidths();
		pdfTrueTypeFont.setWidths(ws);
		TableGlyf g = this.getTableGlyf();
		int[] fontBBox = g.getBoundingBox();
		pdfTrueTypeFont.setFontBBox(fontBBox); // int[] => "4 8 9 18"
		pdfTrueTypeFont.setItalicAngle(0);
		TableHhea h = this.getTableHhea();
		pdfTrueTypeFont.setAscent(h.getAscent());
		pdfTrueTypeFont.setDescent(h.getDescent());
		pdfTrueTypeFont.setStemV(100);
		Bytes data = this.getBytes();
		// should be w/o end stream
		String fontFile2 = data.toHex() + ">";
		pdfTrueTypeFont.setStreamFontFile2(fontFile2);
		// read only before hex -> bytes
		pdfTrueTypeFont.setLength1FontFile2(data.Length);
		pdfTrueTypeFont.setLengthFontFile2(fontFile2.Length + 1);
		pdfTrueTypeFont.setFilter("ASCIIHexDecode");
		StringBuf toUnicode = new StringBuf();

		
		toUnicode.add("\n/CIDInit /ProcSet findresource begin\n");
		toUnicode.add("12 dict begin\n");
		toUnicode.add("begincmap\n");
		toUnicode.add("/CMapType 2 def\n");
		toUnicode.add("/CMapName /R13 def\n");
		
		toUnicode.add("1 begincodespacerange\n");
		// One-byte codes from 00 to ff.
		toUnicode.add("<00><ff>\n");
		toUnicode.add("endcodespacerange\n");
		
		toUnicode.add((numChars - 1) + " beginbfrange\n");
		for(int i = 0; i < numChars-1; i++) {
			String hex = StringTools.hex(chars[i], 0);
			// Each code maps to itself as a one-code range, with the Unicode value padded to four
			// hex digits. Example: 65 gives "<41><41><0041>".
			toUnicode.add("<" + hex + "><" + hex + ">" + "<" + insertZerosLeft(hex, 4) + ">\n");
		}
		toUnicode.add("endbfrange\n");
		
		toUnicode.add("endcmap\n");
		toUnicode.add("CMapName currentdict /CMap defineresource pop\n");
		toUnicode.add("end end");
		pdfTrueTypeFont.setToUnicode(toUnicode.ToString());
			
		return pdfTrueTypeFont;
	}

	
	/// <summary>
	/// Shares the base font name, metrics, bounding box and hex font stream with the TrueType path,
	/// but has no widths, char range or ToUnicode map.
	/// </summary>
	public PDFCIDFontType2 toPDFCIDFontType2(String fontName, int numberOfChars) {
		PDFCIDFontType2 cidFontType2 = new PDFCIDFontType2();	
		String baseFont = this.getSubsetTag(numberOfChars) + '+' + fontName;
		cidFontType2.setBaseFont(baseFont);
		TableHhea h = this.getTableHhea();
		cidFontType2.setAscent(h.getAscent());
		cidFontType2.setDescent(h.getDescent());
		TableGlyf g = this.getTableGlyf();
		int[] fontBBox = g.getBoundingBox();
		cidFontType2.setFontBBox(fontBBox); // {left, bottom, right, up}
		cidFontType2.setItalicAngle(0);
		Bytes data = this.getBytes();
		String fontFile2 = data.toHex() + ">";
		cidFontType2.setStreamFontFile2(fontFile2);
		cidFontType2.setLength1FontFile2(data.Length);
		cidFontType2.setLengthFontFile2(fontFile2.Length + 1);
		cidFontType2.setFilter("ASCIIHexDecode");
		return cidFontType2;
	}
	
	/** Convenience method to create Hex Unicode numbers like 0043 instead of 43
	 * which is required by the standard (but it is not used in fonts) */
	private String insertZerosLeft(String str, int digits) {
		// Prepends '0' until the string has the given number of characters. A longer string is
		// returned unchanged; example: "41" with 4 gives "0041".
		for(; str.Length < digits; str = "0" + str) {
		}
		return str;
	}
	
	/** Convenience method for Type42 function */
	private void addSbLine(StringBuf sb, String s) {
		sb.add(s);
		sb.add("\r\n");
	}
	
	/**
	 * Converts the font into a PostScript Type42 font
	 * */
	public String toType42(String fontName) {
		StringBuf sb = new StringBuf();
		this.addSbLine(sb, "%!PS-TrueTypeFont");
		this.addSbLine(sb, "%%Title: " + fontName);
		this.addSbLine(sb, "%Version: 1.0");
		this.addSbLine(sb, "%%Creator: BELRABEX - Example Fonts");
		this.addSbLine(sb, "%%LanguageLevel: " + 3);
		this.addSbLine(sb, "%%EndComments");
		this.addSbLine(sb, "");
		this.addSbLine(sb, "12 dict begin");
		this.addSbLine(sb, "/FontName /" + fontName + " def");
		this.addSbLine(sb, "/FontType 42 def");
		this.addSbLine(sb, "/FontMatrix [1 0 0 1 0 0] def");
		this.addSbLine(sb, "/PaintType 0 def");
		this.addSbLine(sb, "/FontBBox {0 0 0 0}readonly def");
		this.addSbLine(sb, "  /Encoding 256 array");
		this.addSbLine(sb, "   0 1 255 { 1 index exch /.notdef put} for");
		int[] chars = this.getChars();

		for(int i = 0; i < chars.Length; i++) {
			int charCode = chars[i];			
			if(chars[i] < 256) { // Only valid range [0,256]
				this.addSbLine(sb, "    dup " + charCode + "/uni" + StringTools.hex(charCode, 4).ToUpper() + " put");
			}
		}
		this.addSbLine(sb, "  readonly def");
		this.addSbLine(sb, "");
		// Glyph indexes are looked up before removeTablesForType42, because cmap is not among the
		// kept tables and getGlyphIndex needs it.
		int[] indexes = new int[chars.Length];
		for(int i = 0; i < indexes.Length; i++) {
			indexes[i] = this.getGlyphIndex(chars[i]);
		}

		this.removeTablesForType42();
		this.addSbLine(sb, "  /sfnts [");
		this.addSbLine(sb, "<");

		// The header still comes from the loaded offsetSubtable, so its table count reflects the
		// removals just made.
		TrueTypeTools writer = TrueTypeTools.newWriter();
		writer.writeUInt32(this.offsetSubtable.getScalerType());
		writer.writeUInt16(this.offsetSubtable.getNumTables());
		writer.writeUInt16(this.offsetSubtable.getSearchRange());
		writer.writeUInt16(this.offsetSubtable.getEntrySelector());
		writer.writeUInt16(this.offsetSubtable.getRangeShift());
		for(int i = 0; i < this.tables.Length; i++) {
			writer.writeUInt32(this.tables[i].getTag());
			writer.writeUInt32(this.tables[i].getCheckSum());
			writer.writeUInt32(this.tables[i].getOffset());
			writer.writeUInt32(this.tables[i].getLen());
		}
		// The header and directory form the first hex string; each table then gets its own string
		// below, and every string is followed by an extra 00 byte.
		String sTable = Bytes.ofData(writer.getBytes()).toHex();
		this.addSbLine(sb, this.constraintLineLength(sTable));
		this.addSbLine(sb, "00");
		this.addSbLine(sb, ">");
		for(int i = 0; i < this.tables.Length; i++) {
			TableTTF table = this.tables[i];
			// The writer is emptied per table so each string holds just that table and its padding
			// to a 4-byte boundary.
			writer.empty();
			writer.writeBytes(table.getBytes());
			int j = 0;
			while((j + table.getOffset() + table.getLen()) % 4 > 0) {
				writer.writeByte(0);
				j++;
			}
			this.addSbLine(sb, "<");
			sTable = Bytes.ofData(writer.getBytes()).toHex();
			this.addSbLine(sb, this.constraintLineLength(sTable));
			this.addSbLine(sb, "00");
			this.addSbLine(sb, ">");
		}
		this.addSbLine(sb, "  ] def");
		this.addSbLine(sb, "  /CharStrings " + this.getNumGlyphs() + " dict dup begin");
		this.addSbLine(sb, "    /.notdef 0 def");
		for(int i = 0; i < chars.Length; i++) {
			// Code 65535 gets no CharStrings entry.
			if(chars[i] != 65535) {
				this.addSbLine(sb, "    /uni" + StringTools.hex(chars[i], 4).ToUpper() + " " + indexes[i] + " def");
			}
		}
		this.addSbLine(sb, "  end readonly def");
		this.addSbLine(sb, "FontName currentdict end definefont pop");
		return sb.ToString();
	}

	/** Function that takes custom fonts inside BelrabexPlugins and convert to
	 * Type42 inside format Postscript to can be read in C.
	 * Useful in case of fonts change, or add new fonts.
	 */
	public static void convertCustomFontsToType42() {
		// Converts each listed font resource to a whole-font Type42 file without subsetting,
		// writing one .t42 file per name.
		System.Console.WriteLine("Creating Type42 fonts...");
		String[] fonts = new String[] { "a", "brack_sm", "brackets", "script", "fraktur", "double-struck", "math1", "math1_rtl", "horizontal" };
		for(int i = 0; i < fonts.Length; i++) {
			Bytes bytes = Bytes.ofData(Storage.newResourceStorage(fonts[i] + ".ttf").readBinary());
			TrueTypeFont ttf = new TrueTypeFont();
			ttf.load(bytes);
			String type42 = ttf.toType42(fonts[i]);
			String relative_path_and_name = "resources-editor/fonts/" + fonts[i] + ".t42";
			System.Console.WriteLine(" " + relative_path_and_name);
			Storage.newStorage(relative_path_and_name).write(type42);
		}
	}
	
} /* TrueTypeFont end */
}
