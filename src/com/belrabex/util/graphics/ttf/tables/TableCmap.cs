/*
 * Holds a font's cmap table. It reads the encoding records and keeps at most one format 4 and one
 * format 12 subtable, answers character-to-glyph queries from them, and rewrites the table bytes
 * for a reduced set of characters. readTable must run first, because it fills
 * cmapEncodingSubtables, cmapFormatSubtables and indexFormats, which the other methods share.
 * indexFormats maps a format number held as a string ("4", "12", and "0" after reconstructModePDF)
 * to that subtable's position in cmapFormatSubtables, so the list and the map have to change
 * together. The reconstruct methods write the header, then the encoding records, then the subtable
 * bytes into one writer, with record offsets computed to match where the subtables land, and hand
 * the result to reconstruct.
 */
namespace com.belrabex.util.graphics.ttf.tables {
	using com.belrabex.common;
	using com.belrabex.util.graphics.ttf;
	using com.belrabex.util.json;
	using com.belrabex.util.type;
	using com.belrabex.std;
	
	public class TableCmap : TableTTF  {
		
		private int version;
		
		private int numberSubtables;
		
		private Array<CmapEncodingSubtable> cmapEncodingSubtables;
		
		/// <summary>
		/// Holds CmapFormat4, CmapFormat12 or CmapFormat0 objects. Their type is known only through
		/// indexFormats, so every cast here goes by that map.
		/// </summary>
		private Array<object> cmapFormatSubtables;
		
		private Hash<int> indexFormats;
		
		public TableCmap(int tag, int checkSum, int offset, int len, Bytes bytes) : base(tag,checkSum,offset,len,bytes) {
			this.cmapEncodingSubtables= new Array<CmapEncodingSubtable>();
			this.cmapFormatSubtables= new Array<object>();
			this.indexFormats= new Hash<int>();
		}
		
		private void addCmapEncodingSubtables(CmapEncodingSubtable subtable) {
			this.cmapEncodingSubtables.push(subtable);
		}
		
		/// <summary>
		/// Returns the larger character count of the kept format 4 and format 12 subtables, found
		/// by matching each list position against the index stored for each format. With no kept
		/// subtable the result is 0.
		/// </summary>
		public int getNChars() {
			int count= 0;
			int i= 0;
			while((i < this.cmapFormatSubtables.Length)) {
				if(this.indexFormats.get("4") == i) {
					CmapFormat4 format4= (CmapFormat4)this.cmapFormatSubtables[i];
					count= WInteger.max(format4.getNChars(),count);
				}
				else if(this.indexFormats.get("12") == i) {
					CmapFormat12 format12= (CmapFormat12)this.cmapFormatSubtables[i];
					count= WInteger.max(format12.getNChars(),count);
				}
				++i;
			}
			return count;
		}
		
		/// <summary>
		/// Format 12 is preferred because it can hold codes above 65535. Format 4 is the fallback,
		/// and an empty array is returned when neither subtable was found.
		/// </summary>
		public int[] getChars() {
			if(this.indexFormats.exists("12")) {
				CmapFormat12 format12= (CmapFormat12)this.cmapFormatSubtables[this.indexFormats.get("12")];
				return format12.getChars();
			}
			else if(this.indexFormats.exists("4")) {
				CmapFormat4 format4= (CmapFormat4)this.cmapFormatSubtables[this.indexFormats.get("4")];
				return format4.getChars();
			}
			return new int[0];
		}
		
		/// <summary>
		/// Each encoding record is 8 bytes: platform ID, platform-specific ID and a 32-bit offset
		/// measured from the start of this table.
		/// </summary>
		public override void readTable() {
			com.belrabex.util.graphics.ttf.TrueTypeTools tools= com.belrabex.util.graphics.ttf.TrueTypeTools.newReader(this.bytes);
			this.version= tools.readUInt16();
			this.numberSubtables= tools.readUInt16();
			int i= 0;
			while((i < this.numberSubtables)) {
				int platformId= tools.readUInt16();
				int platformSpecificId= tools.readUInt16();
				int offset= tools.readUInt32();
				CmapEncodingSubtable encodingSubtable= new CmapEncodingSubtable(platformId,platformSpecificId,offset);
				this.addCmapEncodingSubtables(encodingSubtable);
				// The format number is the big-endian 16-bit value at the subtable's offset.
				short formatType= (short)(((this.bytes).getData()[offset] & 255) << 8 | (this.bytes).getData()[(offset + 1)] & 255);
				// Only the first format 4 subtable is parsed. Later records pointing at another
				// format 4 subtable, or at the same one, still get an encoding record but no
				// second parsed copy.
				if((formatType == 4) && !this.indexFormats.exists("4")) {
					byte byte1= (this.bytes).getData()[(offset + 2)];
					byte byte2= (this.bytes).getData()[(offset + 3)];
					// In format 4 the length is the 16-bit field right after the format number,
					// masked to keep it unsigned.
					int formatLength= com.belrabex.util.graphics.ttf.TrueTypeTools.readShortFrom2Bytes(byte1,byte2) & 65535;
					Bytes formatSubtableBytes= this.bytes.sub(offset,formatLength);
					CmapFormat4 format4= new CmapFormat4(formatSubtableBytes);
					this.indexFormats.set("4",this.cmapFormatSubtables.Length);
					this.cmapFormatSubtables.push(format4);
				}
				else if((formatType == 12) && !this.indexFormats.exists("12")) {
					// Format 12 has a 16-bit reserved field after the format number, so its 32-bit
					// length starts at offset + 4.
					byte byte1= (this.bytes).getData()[(offset + 4)];
					byte byte2= (this.bytes).getData()[(offset + 5)];
					byte byte3= (this.bytes).getData()[(offset + 6)];
					byte byte4= (this.bytes).getData()[(offset + 7)];
					int formatLength= com.belrabex.util.graphics.ttf.TrueTypeTools.readIntFrom4Bytes(byte1,byte2,byte3,byte4);
					Bytes formatSubtableBytes= this.bytes.sub(offset,formatLength);
					CmapFormat12 format12= new CmapFormat12(formatSubtableBytes);
					// The index is recorded before the push, so it equals the position the
					// subtable gets in the list.
					this.indexFormats.set("12",this.cmapFormatSubtables.Length);
					this.cmapFormatSubtables.push(format12);
				}
				++i;
			}
		}
		
		public override System.String ToString() {
			// The JSon classes are used to make the output prettier.
			com.belrabex.util.json.JSon json= new com.belrabex.util.json.JSon();
			json.setAddNewLines(true);
			return json.encodeObject(this.serialize());
		}
		
		/// <summary>
		/// Only the list entries registered for format 4 or format 12 are written out, in list
		/// order. A format 0 entry added by reconstructModePDF is left out.
		/// </summary>
		public override Hash<System.Object> serialize() {
			com.belrabex.std.Hash<System.Object> h= new SortedHash<System.Object>();
			h.set("tag",TrueTypeTools.getStringTag(this.tag));
			h.set("numberSubtables",this.numberSubtables);
			Array<object> auxEncodingTables= new Array<object>();
			int i= 0;
			while((i < this.cmapEncodingSubtables.Length)) {
				auxEncodingTables.push(this.cmapEncodingSubtables[i].serialize());
				++i;
			}
			h.set("encodingSubtables",auxEncodingTables);
			Array<object> auxFormatSubtables= new Array<object>();
			i= 0;
			while((i < this.cmapFormatSubtables.Length)) {
				if(this.indexFormats.exists("4")) {
					if(this.indexFormats.get("4") == i) {
						CmapFormat4 format4= (CmapFormat4)this.cmapFormatSubtables[i];
						auxFormatSubtables.push(format4.serialize());
					}
				}
				if(this.indexFormats.exists("12")) {
					if(this.indexFormats.get("12") == i) {
						CmapFormat12 format12= (CmapFormat12)this.cmapFormatSubtables[i];
						auxFormatSubtables.push(format12.serialize());
					}
				}
				++i;
			}
			h.set("formatSubtables",auxFormatSubtables);
			return h;
		}
		
		/// <summary>
		/// Looks up format 4 first and falls back to format 12 only when format 4 is absent or
		/// returns -1. A result of -1 therefore means that neither subtable maps the code.
		/// </summary>
		public int getGlyphIndex(int characterCode) {
			int glyphIndex= -1;
			if(this.indexFormats.exists("4")) {
				CmapFormat4 formatTable4= (CmapFormat4)this.cmapFormatSubtables[this.indexFormats.get("4")];
				glyphIndex= formatTable4.getGlyphIndex(characterCode);
			}
			if(glyphIndex != -1) {
				return glyphIndex;
			}
			else {
				if(this.indexFormats.exists("12")) {
					CmapFormat12 formatTable12= (CmapFormat12)this.cmapFormatSubtables[this.indexFormats.get("12")];
					glyphIndex= formatTable12.getGlyphIndex(characterCode);
				}
				return glyphIndex;
			}
		}

		/// <summary>
		/// Rebuilds the table as exactly two subtables, a format 0 for platform 1 and the format 4
		/// for platform 3, both filled from characterCodes and newGlyphIndex. A parsed format 4
		/// subtable is required: after format 12 is removed and format 0 is inserted at position 0,
		/// the code takes position 1 to be the format 4.
		/// </summary>
		public void reconstructModePDF(ArrayInt characterCodes, int[] newGlyphIndex) {
			com.belrabex.util.graphics.ttf.TrueTypeTools tools= com.belrabex.util.graphics.ttf.TrueTypeTools.newWriter();
			tools.writeUInt16(this.version);

			//We add a new table for mac
			this.numberSubtables= 2;
			tools.writeUInt16(this.numberSubtables);
			

			CmapFormat0 formatTable0 = new CmapFormat0(null);
			formatTable0.reconstruct(characterCodes, newGlyphIndex);

			//Only the format0 and format4 tables are written
			if(this.indexFormats.exists("12")) {
				this.cmapFormatSubtables.remove(this.cmapFormatSubtables[this.indexFormats.get("12")]);
				this.indexFormats.remove("12");
			}

			//The format0 table is inserted first
			this.cmapFormatSubtables.insert(0, formatTable0);

			// The index map now matches the list order [format 0, format 4].
			this.indexFormats.set("0", 0);
			this.indexFormats.set("4", 1);

			CmapFormat4 formatTable4= (CmapFormat4) this.cmapFormatSubtables[1];
			formatTable4.reconstructModePDF(characterCodes, newGlyphIndex);

			//One record for each of them, whatever records the font had
			this.cmapEncodingSubtables= new Array<CmapEncodingSubtable>();
			this.addCmapEncodingSubtables(new CmapEncodingSubtable(1,0,0));
			this.addCmapEncodingSubtables(new CmapEncodingSubtable(3,0,0));

			//We define the position of all the subtables
			int i= 0;
			while((i < this.cmapEncodingSubtables.Length)) {
				CmapEncodingSubtable e= this.cmapEncodingSubtables[i];
				int platformID= e.getPlatformID();
				if(platformID == 1) { //For mac
					// 20 is the 4-byte header plus two 8-byte records, so format 0 starts right
					// after them.
					e.setOffset(20);
					e.setPlatformSpecificID(0);
					e.reload(tools);
				}
				else if(e.getPlatformID() == 3) {//For Windows
					// 282 is 20 plus 262, the fixed size of a format 0 subtable, so format 4
					// follows it directly.
					e.setOffset(282);
					e.setPlatformSpecificID(0);
					e.reload(tools);
				}
				++i;
			}

			/*Update bytes*/
			formatTable0.reloadBytes(tools);
			// Format 0 is appended just before this, so the format 4 bytes land at 282, as the
			// Windows record says. The writer's bytes then replace the table's bytes.
			formatTable4.reloadBytes(tools);
			this.reconstruct(tools.getBytes());
		}
		
		/// <summary>
		/// Rebuilds the table for the given character codes and their new glyph indexes. Only
		/// format 4 is kept unless some code is above 65535; in that case format 12 is rebuilt too
		/// and all existing encoding records are written. A parsed format 4 subtable is required.
		/// </summary>
		public void reconstructTable(ArrayInt characterCodes, int[] newGlyphIndex) {
			com.belrabex.util.graphics.ttf.TrueTypeTools tools= com.belrabex.util.graphics.ttf.TrueTypeTools.newWriter();
			tools.writeUInt16(this.version);
			bool containsUnicode16Chars= false;
			// Scans backwards and stops at the first code above 65535. An empty list leaves the
			// flag false.
			int i= (characterCodes.Length - 1);
			while((i >= 0)) {
				if((characterCodes[i]) > 65535) {
					containsUnicode16Chars= true;
					break;
				}
				--i;
			}
			this.numberSubtables= 2;
			if(containsUnicode16Chars) {
				this.numberSubtables= this.cmapEncodingSubtables.Length;
			}
			tools.writeUInt16(this.numberSubtables);
			// Format 4 is rebuilt before any offset is computed, because the format 12 offset
			// below depends on its new length.
			CmapFormat4 formatTable4= (CmapFormat4)this.cmapFormatSubtables[this.indexFormats.get("4")];
			formatTable4.reconstruct(characterCodes,newGlyphIndex);
			if(!containsUnicode16Chars) {
				// 20 is the 4-byte header plus the two 8-byte records counted above.
				int format4Offset= 20;
				i= 0;
				while((i < this.cmapEncodingSubtables.Length)) {
					CmapEncodingSubtable e= this.cmapEncodingSubtables[i];
					if(this.cmapEncodingSubtables[i].getPlatformSpecificID() == 1) {
						e.setOffset(format4Offset);
						e.reload(tools);
					}
					i++;
				}
				i= 0;
				// Records whose platform-specific ID is not 1 are removed, and after each splice
				// the scan restarts at 0, so the loop ends only when every remaining record has ID
				// 1. Only the ID 1 records were written to the writer above.
				while((i < this.cmapEncodingSubtables.Length) && this.cmapEncodingSubtables.Length != 0) {
					if(!(this.cmapEncodingSubtables[i].getPlatformSpecificID() == 1)) {
						this.cmapEncodingSubtables.splice(i,1);
						i= 0;
					}
					else {
						i++;
					}
				}
			}
			else {
				// With n records, the header and the record array take 4 + 8n bytes, so format 4
				// starts there and format 12 right after it. For example, 3 records and a 500-byte
				// format 4 give offsets 28 and 528.
				int format4Offset= 4 + 8 * this.numberSubtables;
				int format12Offset= format4Offset + formatTable4.getLen();
				i= 0;
				while((i < this.numberSubtables)) {
					CmapEncodingSubtable e= this.cmapEncodingSubtables[i];
					if(e.getPlatformSpecificID() == 1) {
						e.setOffset(format4Offset);
					}
					else if(e.getPlatformSpecificID() == 10) {
						e.setOffset(format12Offset);
					}
					// Every record is written, including any whose ID is neither 1 nor 10; such a
					// record keeps its parsed offset.
					e.reload(tools);
					i++;
				}
			}
			formatTable4.reloadBytes(tools);
			// Format 12 is kept only when codes above 65535 exist. Otherwise it is dropped from
			// both the list and the map, so later lookups use format 4 alone.
			if(this.indexFormats.exists("12")) {
				CmapFormat12 formatTable12= (CmapFormat12)this.cmapFormatSubtables[this.indexFormats.get("12")];
				if(containsUnicode16Chars) {
					formatTable12.reconstruct(characterCodes,newGlyphIndex);
					formatTable12.reloadBytes(tools);
				}
				else {
					this.cmapFormatSubtables.remove(formatTable12);
					this.indexFormats.remove("12");
				}
			}
			this.reconstruct(tools.getBytes());
		}
		
		/// <summary>
		/// Writes the parsed record count and points every record at 20. The exceptions are a
		/// platform-specific ID 1 record when there are four records, which points at 36 (4 + 4 ×
		/// 8), and ID 10 records, which point past format 4. When no code exceeds 65535, format 12
		/// is rebuilt from an empty code list.
		/// </summary>
		private void reconstructOld(ArrayInt characterCodes, int[] newGlyphIndex) {
			com.belrabex.util.graphics.ttf.TrueTypeTools tools= com.belrabex.util.graphics.ttf.TrueTypeTools.newWriter();
			tools.writeUInt16(this.version);
			tools.writeUInt16(this.numberSubtables);
			CmapFormat4 formatTable4= (CmapFormat4)this.cmapFormatSubtables[this.indexFormats.get("4")];
			formatTable4.reconstruct(characterCodes,newGlyphIndex);
			int format12Offset= 36 + formatTable4.getLen();
			int i= 0;
			while((i < this.cmapEncodingSubtables.Length)) {
				CmapEncodingSubtable e= this.cmapEncodingSubtables[i];
				e.setOffset(20);
				if((this.cmapEncodingSubtables[i].getPlatformSpecificID() == 1 && this.cmapEncodingSubtables.Length == 4)) {
					e.setOffset(36);
				}
				else if(e.getPlatformSpecificID() == 10) {
					e.setOffset(format12Offset);
				}
				e.reload(tools);
				++i;
			}
			formatTable4.reloadBytes(tools);
			if(this.indexFormats.exists("12")) {
				CmapFormat12 formatTable12= (CmapFormat12)this.cmapFormatSubtables[this.indexFormats.get("12")];
				bool containsUnicode16Chars= false;
				i= (characterCodes.Length - 1);
				while((i >= 0)) {
					if((characterCodes[i]) > 65535) {
						containsUnicode16Chars= true;
						break;
					}
					--i;
				}
				if(containsUnicode16Chars) {
					formatTable12.reconstruct(characterCodes,newGlyphIndex);
				}
				else {
					formatTable12.reconstruct(new ArrayInt(),newGlyphIndex);
				}
				formatTable12.reloadBytes(tools);
			}
			this.reconstruct(tools.getBytes());
		}
		
		/// <summary>
		/// Writes the parsed encoding records unchanged and then the rebuilt format 4 bytes. Record
		/// offsets are not recomputed.
		/// </summary>
		private void reconstructOriginal(ArrayInt characterCodes, int[] newGlyphIndex) {
			com.belrabex.util.graphics.ttf.TrueTypeTools tools= com.belrabex.util.graphics.ttf.TrueTypeTools.newWriter();
			tools.writeUInt16(this.version);
			tools.writeUInt16(this.numberSubtables);
			int i= 0;
			while((i < this.cmapEncodingSubtables.Length)) {
				this.cmapEncodingSubtables[i].reload(tools);
				i++;
			}
			CmapFormat4 formatTable4= (CmapFormat4)this.cmapFormatSubtables[this.indexFormats.get("4")];
			formatTable4.reconstruct(characterCodes,newGlyphIndex);
			formatTable4.reloadBytes(tools);
			this.reconstruct(tools.getBytes());
		}
		
		/// <summary>
		/// Each format key is followed by a space, so two kept formats give two keys and a trailing
		/// space. Their order is whatever the hash's key iterator yields.
		/// </summary>
		public string getCmapFormat() {
			string format= "";
			Iterator<string> it= this.indexFormats.keys();
			while(it.hasNext()) {
				format= format + it.next() + " ";
			}
			return format;
		}
		
		public bool isHasFormat12() {
			return this.indexFormats.exists("12");
		}
		
		/// <summary>
		/// Checks that the header count equals the number of encoding records, then validates each
		/// kept format 4 and format 12 subtable. Format 4 also receives this table.
		/// </summary>
		public override void validate(TrueTypeFont ttf) {
			ttf.checkValidateInt("Table cmap: Invalid ","numberSubtables","cmapEncodingSubtables.length()",this.numberSubtables,this.cmapEncodingSubtables.Length,this.ToString());
			int i= 0;
			while((i < this.cmapFormatSubtables.Length)) {
				if(this.indexFormats.exists("4")) {
					if(this.indexFormats.get("4") == i) {
						CmapFormat4 formatSubtable4= (CmapFormat4)this.cmapFormatSubtables[i];
						formatSubtable4.validate(this,ttf);
					}
				}
				if(this.indexFormats.exists("12")) {
					if(this.indexFormats.get("12") == i) {
						CmapFormat12 formatSubtable12= (CmapFormat12)this.cmapFormatSubtables[i];
						formatSubtable12.validate(ttf);
					}
				}
				++i;
			}
		}
	}
}
