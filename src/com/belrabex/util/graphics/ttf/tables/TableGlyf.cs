/*
 * Splits the raw glyph table into one Glyph per glyph index, using a location offset array. Each
 * Glyph keeps its own slice of bytes and the header values read from it. The glyph list can then
 * be reordered into a subset with reconstructTable. That call rebuilds the table bytes and length
 * by concatenating each kept glyph's bytes in order. Empty glyphs are stored as null, and every
 * method that walks the array skips them or gives them zero.
 */
namespace com.belrabex.util.graphics.ttf.tables {
	using com.belrabex.util.graphics.ttf;
	using com.belrabex.util.json;
	using com.belrabex.util.type;
	using com.belrabex.std;
	
	public class TableGlyf : TableTTF {
		
		/// <summary>
		/// Kept as passed to readGlyfTable; reconstructTable does not update it.
		/// </summary>
		private int[] offsets;
		
		private Glyph[] glyphs;
		
		public TableGlyf(int tag, int checkSum, int offset, int len, Bytes bytes) : base(tag,checkSum,offset,len,bytes) {
		}
		
		/// <summary>
		/// offsets must hold at least numGlyphs + 1 entries, since each glyph's length is the next
		/// offset minus its own. For example, with offsets {0, 0, 40} and numGlyphs 2, glyph 0 has
		/// length 0 and stays null, and glyph 1 takes bytes 0 to 40.
		/// </summary>
		public void readGlyfTable(int[] offsets, int numGlyphs) {
			this.offsets= offsets;
			this.glyphs= new Glyph[numGlyphs];
			int i= 0;
			while((i < this.glyphs.Length)) {
				int length= offsets[(i + 1)] - offsets[i];
				if(length > 0) {
					Bytes fullGlyphBytes= this.bytes.sub(offsets[i],length);
					TrueTypeTools tools= TrueTypeTools.newReader(fullGlyphBytes);
					// Only the header is parsed here: the contour count and then four bounding
					// values. The whole slice is kept on the Glyph.
					int numberOfContours= tools.readInt16();
					int xMin= tools.readFWord();
					int yMin= tools.readFWord();
					int xMax= tools.readFWord();
					int yMax= tools.readFWord();
					this.glyphs[i]= new Glyph(numberOfContours,xMin,yMin,xMax,yMax);
					this.glyphs[i].setBytes(fullGlyphBytes);
				}
				++i;
			}
		}
		
		/// <summary>
		/// Starts from 999 and -999 and widens them with each non-null glyph's box. If every glyph
		/// is null, it returns {999, 999, -999, -999}.
		/// </summary>
		public int[] getBoundingBox() {
			int xMin= 999;
			int yMin= 999;
			int xMax= -999;
			int yMax= -999;
			int i= 0;
			while((i < this.glyphs.Length)) {
				Glyph glyph= this.glyphs[i];
				if(glyph != null) {
					int[] bb= glyph.getGlyphBoundingBox();
					if((xMin > bb[0])) {
						xMin= bb[0];
					}
					if((yMin > bb[1])) {
						yMin= bb[1];
					}
					if((xMax < bb[2])) {
						xMax= bb[2];
					}
					if((yMax < bb[3])) {
						yMax= bb[3];
					}
				}
				++i;
			}
			return new int[]{xMin,yMin,xMax,yMax};
		}
		
		public override System.String ToString() {
			// The JSon classes are used to make the output prettier.
			com.belrabex.util.json.JSon json= new com.belrabex.util.json.JSon();
			json.setAddNewLines(true);
			return json.encodeObject(this.serialize());
		}
		
		/// <summary>
		/// Null glyphs are left out, so positions in the "glyphs" list need not match glyph
		/// indices.
		/// </summary>
		public override Hash<System.Object> serialize() {
			com.belrabex.std.Hash<System.Object> h= new SortedHash<System.Object>();
			h.set("tag",TrueTypeTools.getStringTag(this.tag));
			com.belrabex.std.Array<System.Object> auxGlyphs= new com.belrabex.std.Array<System.Object>();
			int i= 0;
			while((i < this.glyphs.Length)) {
				if(this.glyphs[i] != null) {
					auxGlyphs.push(this.glyphs[i].serialize());
				}
				++i;
			}
			h.set("glyphs",auxGlyphs);
			return h;
		}
		
		/// <summary>
		/// A null glyph reports length 0 at its index.
		/// </summary>
		public int[] getLenOfGlyphs() {
			int[] glyphLen= new int[this.glyphs.Length];
			int i= 0;
			while((i < this.glyphs.Length)) {
				if(this.glyphs[i] != null) glyphLen[i]= this.glyphs[i].getLen();
				++i;
			}
			return glyphLen;
		}
		
		/// <summary>
		/// Glyph 0 always stays first, and entry i of originalGlyphIndex becomes position i + 1.
		/// For example, {5, 2} gives [glyph 0, glyph 5, glyph 2]. A repeated index places the same
		/// Glyph object twice.
		/// </summary>
		public void reconstructTable(int[] originalGlyphIndex) {
			Glyph[] newGlyphs= new Glyph[originalGlyphIndex.Length + 1];
			newGlyphs[0]= this.glyphs[0];
			int i= 0;
			while((i < originalGlyphIndex.Length)) {
				newGlyphs[i + 1]= this.glyphs[originalGlyphIndex[i]];
				i++;
			}
			this.glyphs= newGlyphs;
			this.reloadBytes();
		}
		
		/// <summary>
		/// First sums the glyph lengths to size the buffer, then copies each non-null glyph's bytes
		/// back to back. This relies on each glyph's getLen matching its byte data.
		/// </summary>
		private void reloadBytes() {
			this.len= 0;
			int i= 0;
			while((i < this.glyphs.Length)) {
				if(this.glyphs[i] != null) {
					this.len += this.glyphs[i].getLen();
				}
				i++;
			}
			byte[] r= Bytes.alloc(this.len).getData();
			int indx= 0;
			int j= 0;
			while((j < this.glyphs.Length)) {
				if(this.glyphs[j] != null) {
					// i is reused here as the byte index within glyph j.
					i= 0;
					while((i < this.glyphs[j].getLen())) {
						r[indx]= this.glyphs[j].getBytes().getData()[i];
						indx++;
						i++;
					}
				}
				j++;
			}
			this.reconstruct(r);
		}
		
		public int getNumGlyphs() {
			return this.glyphs.Length;
		}
		
		/// <summary>
		/// The glyph count must equal the count in the font's maxp table.
		/// </summary>
		public override void validate(TrueTypeFont ttf) {
			TableMaxp maxp= ttf.getTableMaxp();
			ttf.checkValidateInt("Table Glyf: Invalid number of glyphs","glyphs.length","maxp.getNumGlyphs()",this.glyphs.Length,maxp.getNumGlyphs(),this.ToString());
		}
	}
}
