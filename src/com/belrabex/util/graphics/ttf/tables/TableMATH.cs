/*
 * Parses a font's MATH table: readTable reads the version and three offsets from the header, then
 * cuts the table bytes into constants, glyph-info and variants sub-tables. serialize reports the
 * header and each sub-table's serialized form, and reconstructTable rebuilds the bytes from the
 * stored header plus the untouched remainder.
 */
using System;
using com.belrabex.util.json;
using com.belrabex.util.type;
using com.belrabex.std;

namespace com.belrabex.util.graphics.ttf.tables
{
    public class TableMATH : TableTTF
	{
		/*
		 * Default constructor
		 */
        public TableMATH(int tag, int checkSum, int offset, int len, Bytes bytes) : base(tag, checkSum, offset, len, bytes)
		{
		}
		
		
		public override void  readTable()
		{
			TrueTypeTools ttt = TrueTypeTools.newReader(bytes);
			this.version = ttt.readFixed();
			this.mathConstants = ttt.readOffset();
			this.mathGlyphInfo = ttt.readOffset();
			this.mathVariants = ttt.readOffset();
			// Each sub-table runs from its offset to the next one, so offsets must increase in
			// this order; offsets 10, 200, 500 in an 800-byte table give lengths 190, 300 and 300.
			this.mathConstantsTable = new MathConstantsTable(bytes.sub(mathConstants, mathGlyphInfo - mathConstants));
			this.mathGlyphInfoTable = new MathGlyphInfoTable(bytes.sub(mathGlyphInfo, mathVariants - mathGlyphInfo));
			this.mathVariantsTable = new MathVariantsTable(bytes.sub(mathVariants, bytes.Length - mathVariants));
		}
		
		public override System.String ToString()
		{
			com.belrabex.util.json.JSon json = new com.belrabex.util.json.JSon();
			json.setAddNewLines(true);
			return json.encodeObject(serialize());
		}
		
		public override Hash<Object> serialize()
		{
			SortedHash<Object> map = new SortedHash<Object>();
			map.set("size", getLen());
			map.set("tag", TrueTypeTools.getStringTag(tag));
			map.set("version", version);
			map.set("mathConstants", mathConstants);
			map.set("mathGlyphInfo", mathGlyphInfo);
			map.set("mathVariants", mathVariants);
			

            // Needs readTable to have run first, because the sub-table fields are only set there.
            map.set("MathConstantsTable", mathConstantsTable.serialize());
            map.set("MathGlyphInfoTable", mathGlyphInfoTable.serialize());
            map.set("MathVariantsTable", mathVariantsTable.serialize());
			
			return map;
		}
		
		/// <summary>
		/// Version for the MATH Table; initially set to 0x00010000u. 
		/// </summary>
		private int version;
		
		private int mathConstants;
		
		private int mathGlyphInfo;
		
		private int mathVariants;

        private MathConstantsTable mathConstantsTable;
        private MathGlyphInfoTable mathGlyphInfoTable;
        private MathVariantsTable mathVariantsTable;
		
		/// <summary>
		/// No field changes here; the bytes are only regenerated from the stored values.
		/// </summary>
		public void reconstructTable()
		{
			reloadBytes();
		}

        private void reloadBytes()
        {
            TrueTypeTools ttt = TrueTypeTools.newWriter();
            ttt.writeFixed(version);
            ttt.writeOffset(mathConstants);
            ttt.writeOffset(mathGlyphInfo);
            ttt.writeOffset(mathVariants);
            // Everything after the first 10 bytes is copied as is, so the stored offsets still
            // point to the same data.
            ttt.writeBytes(bytes.sub(10, bytes.Length - 10));
            reconstruct(ttt.getBytes());
        }

	}

}
