/*
 * Reads, rebuilds and writes a cmap format 0 subtable, which maps each of the 256 one-byte
 * character codes directly to a glyph index held in glyphIdArray. The constructor parses a
 * subtable from bytes; with null, all 256 entries stay zero. reconstruct replaces the table from a
 * new list of codes and glyph indices, and reloadBytes writes it back in the same field order it
 * was read.
 */
using System;
using com.belrabex.std;
using com.belrabex.util.json;
using com.belrabex.util.type;


//see https://docs.microsoft.com/en-us/typography/opentype/spec/cmap for details
namespace com.belrabex.util.graphics.ttf.tables {

    public class CmapFormat0 {
        private int format;
        private int len;
        private int language;
        private int[] glyphIdArray;
        /// <summary>
        /// After reconstruct, these are the lowest and highest retained codes, or both -1 when no
        /// code below 256 was given.
        /// </summary>
        private int first, last;


        public CmapFormat0(Bytes bytes){
            this.glyphIdArray = new int[256];
            if (bytes != null) {
                this.readFormat0(bytes);
            }
        }

        /// <summary>
        /// Reads three uint16 header fields, then one byte per code, so glyph indices here never
        /// exceed 255.
        /// </summary>
        private void readFormat0(Bytes bytes) {
            Console.WriteLine("Reading Format 0...");
            TrueTypeTools tools = TrueTypeTools.newReader(bytes);
            this.format = tools.readUInt16();
            this.len = tools.readUInt16();
            this.language = tools.readUInt16();
            this.first = -1;
            for(int i=0; i<this.glyphIdArray.Length; i++){
                this.glyphIdArray[i] = tools.readByte();

                if (this.glyphIdArray[i] > 0) {
                    if (this.first == -1) this.first = i;
                    this.last = i;
                }
                
                Console.WriteLine("glyphIdArray["+i+"]: " + this.glyphIdArray[i]);
            }
        }

        public void reconstruct(ArrayInt characterCodes, int[] newGlyphIndex){
            this.format = 0;
            // 262 is the 6 header bytes plus one byte for each of the 256 codes.
            this.len = 262;
            this.language = 0;
            this.glyphIdArray = new int[256];

            ArrayInt charCodesArr = new ArrayInt();
            ArrayInt glyphIndexArr = new ArrayInt();

            //Only works for character codes less than 256:
            for(int i=0; i<characterCodes.Length; i++){
                // characterCodes and newGlyphIndex are paired by index. Pairs whose code is 256 or
                // more are dropped, and codes not listed keep glyph 0.
                if(characterCodes[i] < 256) {
                    charCodesArr.push(characterCodes[i]);
                    glyphIndexArr.push(newGlyphIndex[i]);
                }
            }

            this.first = -1;
            this.last = -1;
            for(int i=0; i<charCodesArr.Length; i++){
                this.glyphIdArray[charCodesArr[i]] = glyphIndexArr[i];
                // E.g. codes 66 then 65: first goes -1 → 66 → 65, and last goes -1 → 66.
                if (this.first == -1 || charCodesArr[i] < this.first) this.first = charCodesArr[i];
                if (charCodesArr[i] > this.last) this.last = charCodesArr[i];
            }

        }

        public int getFirst() {
            return this.first;
        }

        public int getLast() {
            return this.last;
        }

        /// <summary>
        /// Direct lookup by code; codes outside 0–255 map to glyph 0.
        /// </summary>
        public int mapCharCode(int charCode){
                if (0 <= charCode && charCode < 256) {
                        return this.glyphIdArray[charCode];
                } else {
                        return 0;
                }
        }

        public override String ToString() {
            JSon json = new JSon();
            json.setAddNewLines(true);
            return json.encodeObject(this.serialize());
        }

        public Hash<Object> serialize() {
            SortedHash<Object> h = new SortedHash<Object>();
            h.set("format", this.format);
            h.set("len", this.len);
            h.set("language", this.language);
            Array<Object> a = new Array<Object>();
            for(int i=0; i<this.glyphIdArray.Length; i++){
                a.push(this.glyphIdArray[i]);
            }
            h.set("glyphIdArray", a);
            return h;
        }

        /// <summary>
        /// Writes the same layout readFormat0 reads, with each glyph index going out as a single
        /// byte.
        /// </summary>
        public void reloadBytes(TrueTypeTools t) {
            t.writeUInt16(this.format);
            t.writeUInt16(this.len);
            t.writeUInt16(this.language);
            for (int i = 0; i < this.glyphIdArray.Length; i++) {
                    t.writeByte(this.glyphIdArray[i]);
            }
        }



    } //CmapFormat0
}
