using System;
using com.belrabex.std;
using com.belrabex.util.json;
using com.belrabex.util.type;
using com.belrabex.system;

namespace com.belrabex.util.graphics.ttf.tables
{
    /// <summary>
    ///   TrueType Reference Manual
    /// The ‘hmtx’ table:
    ///  contains glyph metrics and normally starts at offset 0: 
    /// 
    ///  Type            Name                    Description
    ///   LongHorMetric     hMetrics[numberOfHMetrics]  Paired advance width and left side bearing values for each glyph. Records are indexed by glyph ID.
    ///  FWORD             leftSideBearing[]           Left side bearings for glyph IDs greater than or equal to numberOfHMetrics.
    ///  
    ///  
    ///  TrueType Reference Manual
    ///  [LongHorMetric]
    ///  Paired advance width and left side bearing values for each glyph. Records are indexed by glyph ID.
    ///  Type  Name          Description
    ///  uint16    advanceWidth    Advance width, in font design units.
    ///  int16 leftSideBearing Glyph left side bearing, in font design units.
    ///  
    /// </summary>
    public class TableHmtx : TableTTF
	{
		/// <summary>
		/// Array for all metrics (requires reading first LongHorMetric then increasing the reading position)
		/// </summary>
		private Array<LongHorMetric> hMetrics;
		/// <summary>
		/// The leftSideBearings
		/// </summary>
		private int[] leftSideBearing;
		/// <summary>
		/// Default constructor
		/// </summary>
		/// <param name="tag"></param>
		/// <param name="checkSum"></param>
		/// <param name="offset"></param>
		/// <param name="len"></param>
		/// <param name="bytes"></param>
		public TableHmtx(int tag, int checkSum, int offset, int len, Bytes bytes) : base(tag, checkSum, offset, len, bytes)
		{
            hMetrics = new Array<LongHorMetric>();
        }
		
		/// <summary>
		/// The reader is sequential: all numOfLongHorMetrics pairs come first, then the lone
		/// bearings. numGlyphs must be at least numOfLongHorMetrics, or the array size below is
		/// negative and its creation throws.
		/// </summary>
		public void  readHmtxTable(int numOfLongHorMetrics, int numGlyphs)
		{
			TrueTypeTools ttt = TrueTypeTools.newReader(bytes);
			
			//Algorithm Source : www.microsoft.com/typography/otspec/hmtx.htm
			
			//Layout of LongHorMetric if two-bytes integers
			//uint16    advanceWidth    Advance width, in font design units.
			//int16	    leftSideBearing Glyph left side bearing, in font design units.
			
			for (int i = 0; i < numOfLongHorMetrics; i++)
			{
				int advanceWidth = ttt.readUInt16();
				int leftSideBearing = ttt.readInt16();
				LongHorMetric hMetric = new LongHorMetric(advanceWidth, leftSideBearing);
				hMetrics.push(hMetric);
			}
			// For example, numGlyphs 10 and 4 metrics give 6 trailing bearings, for glyphs 4 to 9.
			this.leftSideBearing = new int[numGlyphs - numOfLongHorMetrics];
			for (int i = 0; i < this.leftSideBearing.Length; i++)
			{
				this.leftSideBearing[i] = ttt.readFWord();
				
			}
		}		
		
		/// <summary>
		/// This is the number of pairs currently held. After reconstructTable it is
		/// originalGlyphIndex.Length + 1, not the count read from the font.
		/// </summary>
		public int getNumOfLongHorMetrics()
		{
			return this.hMetrics.Length;
		}
		
		/// <summary>
		/// Only glyphs with a full pair get an entry. Glyphs covered by the trailing bearings are
		/// not included.
		/// </summary>
		public int[] getAdvanceWidths()
		{
			int i = 0;
			int numOfHMetrics = this.hMetrics.Length;
			int[] advWidths = new int[numOfHMetrics];
			while (i < numOfHMetrics)
			{
				advWidths[i] = hMetrics[i].advanceWidth;
				i++;
			}
			return advWidths;
		}
		
		public override System.String ToString()
		{
			JSon json = new JSon();
			json.setAddNewLines(true);
			return json.encodeObject(serialize());
		}
		
		public override Hash<Object> serialize()
		{
			SortedHash<Object> map = new SortedHash<Object>();
			map.set("tag", TrueTypeTools.getStringTag(tag));
			
			Array<Object> list = new Array<Object>();
			int i = 0;
			LongHorMetric hMetric;
			while (i < hMetrics.Length)
			{
				hMetric = hMetrics[i];
				list.push(hMetric.serialize());
				i++;
			}
			map.set("hMetrics", list);
			
			Array<Object> intList = new Array<Object>();
			for (i = 0; i < this.leftSideBearing.Length; i++)
			{
				intList.push(this.leftSideBearing[i]);
			}
			map.set("leftSideBearing", intList);
			return map;
		}
		
		
        /// <summary>
        /// Reconstructs the table with the originalGlyphIndex table.
        /// Tis table is the Sequential index of the glyph sorted in the increasing order
        ///  of unicode.
        /// </summary>
        /// <param name="originalGlyphIndex"></param>
        public void reconstructTable(int[] originalGlyphIndex)
        {
            Array<LongHorMetric> hMetricsNew = new Array<LongHorMetric>();
            // Glyph 0 is always carried over first, so new glyph i+1 comes from
            // originalGlyphIndex[i].
            LongHorMetric hMetric0 = hMetrics[0];
            hMetricsNew.push(hMetric0);
            for (int i = 0; i < originalGlyphIndex.Length; i++)
            {
                // Glyphs past the pair list reuse the last pair's advance width and take their own
                // bearing at index glyph minus pair count. For example, with 4 pairs, glyph 6 gets
                // pair 3's width and leftSideBearing[2].
                LongHorMetric hMetricNew = originalGlyphIndex[i] < hMetrics.Length ? hMetrics[originalGlyphIndex[i]] : new LongHorMetric(hMetrics[hMetrics.Length - 1].advanceWidth, leftSideBearing[originalGlyphIndex[i] - hMetrics.Length]);
                hMetricsNew.push(hMetricNew);
            }
            this.hMetrics = hMetricsNew;
            // Every kept glyph now has a full pair, so the trailing list is empty. hhea's
            // numOfLongHorMetrics must match the new pair count for validate to pass.
            this.leftSideBearing = new int[0];
            reloadBytes();
        }


        /// <summary>
        /// Writes pairs, then bearings, in the same layout readHmtxTable reads, and replaces the
        /// table bytes.
        /// </summary>
        private void reloadBytes()
        {
            TrueTypeTools ttt = TrueTypeTools.newWriter();
            for (int i = 0; i < hMetrics.Length; i++)
            {
                ttt.writeUInt16(hMetrics[i].advanceWidth);
                ttt.writeInt16(hMetrics[i].leftSideBearing);
            }
            for (int i = 0; i < leftSideBearing.Length; i++)
            {
                ttt.writeFWord(leftSideBearing[i]);
            }
            reconstruct(ttt.getBytes());
        }


        /// <summary>
        /// Pair count must equal hhea's numOfLongHorMetrics, and pairs plus trailing bearings must
        /// equal maxp's glyph count.
        /// </summary>
        override public void validate(TrueTypeFont ttf)
        {
            TableHhea hhea = ttf.getTableHhea();
            ttf.checkValidateInt("Table Hmtx: Invalid length for hMetrics ", "numOfLongHorMetrics", "hMetrics.length", hhea.getNumOfLongHorMetrics(), hMetrics.Length, ToString());
            ttf.checkValidateInt("Table Hmtx: Invalid length for leftSideBearing ", "hMetrics.length", "leftSideBearing.length", hMetrics.Length + leftSideBearing.Length, ttf.getTableMaxp().getNumGlyphs(), ToString());
        }
	}
}
