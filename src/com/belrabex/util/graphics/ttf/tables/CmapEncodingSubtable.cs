/*
 * Holds one encoding record of a TrueType cmap table: the platform ID, the platform-specific
 * encoding ID and the offset of its subtable. reload writes these three fields to a TrueTypeTools
 * writer as uint16, uint16 and uint32 in that order, so each record takes 8 bytes. serialize and
 * ToString give a keyed view of the same three values for inspection.
 */
using System;
using com.belrabex.std;
using com.belrabex.util.json;
using com.belrabex.util.type;


//see https://docs.microsoft.com/en-us/typography/opentype/spec/cmap for details
namespace com.belrabex.util.graphics.ttf.tables {

    public class CmapEncodingSubtable {

        public int platformID;
        public int platformSpecificID;
        public int offset;

        private Bytes bytes;

        public CmapEncodingSubtable(int platformID, int platformSpecificID, int offset) {
            this.platformID = platformID;
            this.platformSpecificID = platformSpecificID;
            this.offset = offset;
        }


        /// <summary>
        /// Encodes the serialize() hash as JSON with new lines added.
        /// </summary>
        public override string ToString() {
            JSon json = new JSon();
            json.setAddNewLines(true);
            return json.encodeObject(this.serialize());
        }

        /// <summary>
        /// Replaces the offset that reload will write.
        /// </summary>
        public void setOffset(int newOffset) {
            this.offset = newOffset;
        }

        public void reload(TrueTypeTools t){
            t.writeUInt16(this.platformID);
            t.writeUInt16(this.platformSpecificID);
            t.writeUInt32(this.offset);
        }

        public Hash<Object> serialize() {
            SortedHash<Object> h = new SortedHash<Object>();
            h.set("platformID", this.platformID);
            h.set("platformSpecificID", this.platformSpecificID);
            h.set("offset", this.offset);
            return h;
        }

        public int getPlatformID(){
            return this.platformID;
        }

        public int getPlatformSpecificID(){
            return this.platformSpecificID;
        }

        public void setPlatformSpecificID(int psId){
            this.platformSpecificID = psId;
        }

    } //CmapEncodingSubtable

}
