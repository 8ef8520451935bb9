/*
 * Reads, checks, rebuilds and writes a cmap format 12 subtable, which maps 32-bit character codes
 * to glyphs through groups. Group i covers codes startCharCode[i] to endCharCode[i] and maps them
 * to consecutive glyphs starting at startGlyphCode[i]; the three arrays are parallel and nGroups
 * long. The constructor parses the bytes, validate checks the groups against the font's glyph
 * count, reconstruct replaces all groups from new code and glyph lists, and reloadBytes writes
 * them out in the layout that was read.
 */
using System;
using com.belrabex.std;
using com.belrabex.util.json;
using com.belrabex.util.type;


//see https://docs.microsoft.com/en-us/typography/opentype/spec/cmap for details

namespace com.belrabex.util.graphics.ttf.tables {

    public class CmapFormat12 {

        private int format;
        private int len;
        private int language;
        private int nGroups;
        private int[] startCharCode;
        private int[] endCharCode;
        private int[] startGlyphCode;


        public CmapFormat12(Bytes bytes){
            this.readFormat12(bytes);
        }

        /// <summary>
        /// A header of four 32-bit fields, then three uint32 values per group.
        /// </summary>
        private void readFormat12(Bytes bytes){
            TrueTypeTools tools = TrueTypeTools.newReader(bytes);

            this.format = tools.readFixed32();
            this.len = tools.readUInt32();
            this.language = tools.readUInt32();
            this.nGroups = tools.readUInt32();

            startCharCode = new int[nGroups];
            endCharCode = new int[nGroups];
            startGlyphCode = new int[nGroups];

            for (int i = 0; i < this.nGroups; ++i) {
                    this.startCharCode[i] = tools.readUInt32();
                    this.endCharCode[i] = tools.readUInt32();
                    this.startGlyphCode[i] = tools.readUInt32();
            }
        }

        /// <summary>
        /// Sums the sizes of all groups, e.g. groups 65–67 and 97–97 give 3 + 1 = 4.
        /// </summary>
        public int getNChars() {
            int nchars = 0;
            for (int i = 0; i < this.startCharCode.Length; ++i) {
                    nchars += this.endCharCode[i] - this.startCharCode[i] + 1;
            }
            return nchars;
        }

        /// <summary>
        /// Lists every covered code in group order, e.g. 65, 66, 67, 97 for the groups above.
        /// </summary>
        public int[] getChars() {
            int[] chars = new int[this.getNChars()];
            int j = 0;
            for (int i = 0; i < this.startCharCode.Length; ++i) {
                    for (int k = this.startCharCode[i]; k <= this.endCharCode[i]; ++k) {
                            chars[j++] = k;
                    }
            }
            return chars;
        }


        public override string ToString() {
            JSon json = new JSon();
            json.setAddNewLines(true);
            return json.encodeObject(this.serialize());
        }

        public Hash<Object> serialize() {
            SortedHash<Object> h = new SortedHash<Object>();
            h.set("format", this.format);
            h.set("len", this.len);
            h.set("language", this.language);
            h.set("nGroups", this.nGroups);
            Array<Object> a = new Array<Object>();
            for (int i = 0; i < this.startCharCode.Length; ++i) {
                    a.push(this.startCharCode[i]);
            }
            h.set("startCharCode", a);
            a = new Array<Object>();
            for (int i = 0; i < this.endCharCode.Length; ++i) {
                    a.push(this.endCharCode[i]);
            }
            h.set("endCharCode", a);
            a = new Array<Object>();
            for (int i = 0; i < this.startGlyphCode.Length; ++i) {
                    a.push(this.startGlyphCode[i]);
            }
            h.set("startGlyphCode", a);
            return h;
        }

        //Check that endCharCode and startCharCode are properly initialized
        //in the constructor. Then, some tests: if the number of chars is
        //less than 0 or there are some errors, throw an exception.
        public void validate(TrueTypeFont ttf) {
            int nChars = this.getNChars();

            // The three parallel arrays must all be exactly nGroups long.
            if (this.nGroups != this.startCharCode.Length || this.nGroups != this.endCharCode.Length || this.nGroups != this.startGlyphCode.Length) {

                throw new com.belrabex.std.Error("Incorrect value of nGroups: " + this.nGroups + "\n" + this.ToString());
            }

            if(nChars < 0){
                throw new com.belrabex.std.Error("Incorrect number of chars: " + nChars + "\n" + this.ToString());
            }

            TableMaxp tableMaxp = ttf.getTableMaxp();

            for (int i = 0; i < this.startCharCode.Length; ++i) {

                // Each group must be non-empty. Both its first glyph and its last glyph
                // (startGlyphCode plus the group's width) must lie in [0, numGlyphs) of the maxp
                // table; e.g. codes 65–67 starting at glyph 10 need numGlyphs above 12.
                if (this.startCharCode[i] > this.endCharCode[i]) throw new com.belrabex.std.Error("Incorrect startCharCode and endCharCode\n" + this.ToString());

                int glyphCode0 = this.startGlyphCode[i];
                if (glyphCode0 < 0 || glyphCode0 >= tableMaxp.getNumGlyphs()) {
                    throw new com.belrabex.std.Error("Incorrect glyph code " + this.startGlyphCode[i] + "\n" + this.ToString());
                }

                int glyphCode1 = glyphCode0 + this.endCharCode[i] - this.startCharCode[i];
                if (glyphCode1 < 0 || glyphCode1 >= tableMaxp.getNumGlyphs()) {
                    throw new com.belrabex.std.Error("Incorrect glyph code " + this.startGlyphCode[i] + "\n" + this.ToString());
                }
            }

            // The expected len is the 16-byte header plus 12 bytes per group. checkValidateInt
            // receives the field name, the rule as text, and the actual and expected values.
            ttf.checkValidateInt("CmapFormat12: Invalid field len", "len", "16 + 12 * nGroups", this.len, 16 + 12 * this.nGroups, this.ToString());
            ttf.checkValidateInt("CmapFormat12: Invalid field nGroups", "nGroups", "startCharCode.length", this.nGroups, this.startCharCode.Length, this.ToString());

        }

        //Generate array to write for this format:
        public void reconstruct(ArrayInt characterCodes, int[] newGlyphIndex) {
            // Makes one group per code, each covering just that code, with its glyph taken from
            // newGlyphIndex at the same index; neighbouring codes are not merged into ranges. E.g.
            // codes 65, 66 with glyphs 3, 4 give groups 65–65→3 and 66–66→4, and len 16 + 24 = 40.
            this.nGroups = characterCodes.Length;


            int[] tempStartCharCode = new int[this.nGroups];    //They are stored as a set of intervals
            int[] tempEndCharCode = new int[this.nGroups];
            int[] tempStartGlyphCode = new int[this.nGroups];


            for (int i = 0; i < characterCodes.Length; ++i) {
                    int k = characterCodes[i];
                    tempStartCharCode[i] = k;
                    tempEndCharCode[i] = k;
                    tempStartGlyphCode[i] = newGlyphIndex[i];
            }

            this.endCharCode = tempEndCharCode;
            this.startCharCode = tempStartCharCode;
            this.startGlyphCode = tempStartGlyphCode;
            this.len = 16 + 12 * this.nGroups;
        }


        public void reloadBytes(TrueTypeTools t){
            // 786432 is 12 × 65536, so this 32-bit word holds 12 in its upper 16 bits and 0 in its
            // lower 16: the format followed by a zero reserved field. The stored format field is
            // not used here.
            t.writeUInt32(786432);
            t.writeUInt32(this.len);
            t.writeUInt32(this.language);
            t.writeUInt32(this.nGroups);
            for(int i = 0; i < this.nGroups; ++i) {
                    t.writeUInt32(this.startCharCode[i]);
                    t.writeUInt32(this.endCharCode[i]);
                    t.writeUInt32(this.startGlyphCode[i]);
            }
        }

        /// <summary>
        /// Scans the groups in order and uses the first one containing the code, offsetting its
        /// start glyph by the code's distance from the group start; returns -1 when no group
        /// matches. E.g. group 65–67 at glyph 10 maps 66 to 11.
        /// </summary>
        public int getGlyphIndex(int characterCode) {
            for (int i = 0; i < this.endCharCode.Length; ++i) {
                    if (this.endCharCode[i] >= characterCode && this.startCharCode[i] <= characterCode) {
                            return this.startGlyphCode[i] + characterCode - this.startCharCode[i];
                    }
            }
            return -1;
        }


    } //CmapFormat12
}
