using System;
using com.belrabex.std;
using com.belrabex.util.json;
using com.belrabex.util.type;
using com.belrabex.system;

using Math = System.Math;

namespace com.belrabex.util.graphics.ttf.tables
{
    /// <summary>
    /// Reads and rewrites the 36-byte hhea table: a 4-byte version followed by sixteen 2-byte
    /// fields.
    /// </summary>
    public class TableHhea : TableTTF
	{
		/*
		 * Default constructor
		 */
		public TableHhea(int tag, int checkSum, int offset, int len, Bytes bytes) : base(tag, checkSum, offset, len, bytes)
		{
		}
		
		public int getNumOfLongHorMetrics()
		{
			return numOfLongHorMetrics;
		}
		
		public int getAscent()
		{
			return ascent;
		}
		
		public int getDescent()
		{
			return descent;
		}

		/// <summary>
		/// Fields are read strictly in table order. Reordering or skipping a read shifts every
		/// later field.
		/// </summary>
		public override void  readTable()
		{
			TrueTypeTools ttt = TrueTypeTools.newReader(bytes);
			this.version = ttt.readFixed();
			this.ascent = ttt.readFWord();
			this.descent = ttt.readFWord();
			this.lineGap = ttt.readFWord();
			this.advanceWidthMax = ttt.readUFWord();
			this.minLeftSideBearing = ttt.readFWord();
			this.minRightSideBearing = ttt.readFWord();
			this.xMaxExtent = ttt.readFWord();
			this.caretSlopeRise = ttt.readInt16();
			this.caretSlopeRun = ttt.readInt16();
			this.caretOffset = ttt.readFWord();
			// The reserved values are kept so that reloadBytes writes back exactly what was read.
			this.reserved1 = ttt.readInt16();
			this.reserved2 = ttt.readInt16();
			this.reserved3 = ttt.readInt16();
			this.reserved4 = ttt.readInt16();
			this.metricDataFormat = ttt.readInt16();
			// Read unsigned, so counts above 32767 do not turn negative.
			this.numOfLongHorMetrics = ttt.readUInt16();
		}
		
		public override System.String ToString()
		{
			com.belrabex.util.json.JSon json = new com.belrabex.util.json.JSon();
			json.setAddNewLines(true);
			return json.encodeObject(serialize());
		}
		
		/// <summary>
		/// The reserved fields are left out.
		/// </summary>
		public override Hash<Object> serialize()
		{
			SortedHash<Object> map = new SortedHash<Object>();
			map.set("tag", TrueTypeTools.getStringTag(tag));
			map.set("version", version);
			map.set("ascent", ascent);
			map.set("descent", descent);
			map.set("lineGap", lineGap);
			map.set("advanceWidthMax", advanceWidthMax);
			map.set("minLeftSideBearing", minLeftSideBearing);
			map.set("minRightSideBearing", minRightSideBearing);
			map.set("xMaxExtent", xMaxExtent);
			map.set("caretSlopeRise", caretSlopeRise);
			map.set("caretSlopeRun", caretSlopeRun);
			map.set("caretOffset", caretOffset);
			map.set("metricDataFormat", metricDataFormat);
			map.set("numOfLongHorMetrics", numOfLongHorMetrics);
			return map;
		}
		
		/// <summary>
		/// Version Number of the horizontal header table 
		/// </summary>
		private int version;
		/// <summary>
		/// Typographic ascent(Distance from baseline of highest ascender)
		/// </summary>
		private int ascent;
		/// <summary>
		/// Typographic descent
		/// </summary>
		private int descent;
		/// <summary>
		/// Typographic line gap Negative LineGap values are treated as zero 
		/// in Windows 3.1, System 6, and System 7.
		/// </summary>
		private int lineGap;
		/// <summary>
		/// Maximum advance width value in ‘hmtx’ table. 
		/// </summary>
		private int advanceWidthMax;
		/// <summary>
		/// Minimum left sidebearing value in ‘hmtx’ table.
		/// </summary>
		private int minLeftSideBearing;
		/// <summary>
		/// Minimum right sidebearing value; calculated as 
		/// Min(aw-lsb-(xMax-xMin)).
		/// </summary>
		private int minRightSideBearing;
		/// <summary>
		/// Max(lsb + (xMax-xMin)).
		/// </summary>
		private int xMaxExtent;
		/// <summary>
		/// Used to calculate the slope of the cursor (rise/run); 1 for vertical. 
		/// </summary>
		private int caretSlopeRise;
		/// <summary>
		/// 0 for vertical.
		/// </summary>
		private int caretSlopeRun;
		/// <summary>
		/// The amount by which a slanted highlight on a glyph needs to be 
		/// shifted to produce the best appearance. Set to 0 for non-slanted fonts
		/// </summary>
		private int caretOffset;

		private int reserved1;
		private int reserved2;
		private int reserved3;
		private int reserved4;
		/// <summary>
		/// 0 for current format.
		/// </summary>
		private int metricDataFormat;			
		/// <summary>
		/// Number of hMetric entries in ‘hmtx’ table 
		/// </summary>
		private int numOfLongHorMetrics;

        /// <summary>
        /// The new count must equal the number of long metric entries in the hmtx table written
        /// alongside. Other fields, such as advanceWidthMax, are kept as read, not recomputed.
        /// </summary>
        public void reconstructTable(int numOfLongHorMetrics)
        {
            this.numOfLongHorMetrics = numOfLongHorMetrics;
            reloadBytes();
        }

        private void reloadBytes()
        {
            // Writes in the same order and with the same types as readTable, so the layout matches
            // the input.
            TrueTypeTools ttt = TrueTypeTools.newWriter();
            ttt.writeFixed(version);
            ttt.writeFWord(ascent);
            ttt.writeFWord(descent);
            ttt.writeFWord(lineGap);
            ttt.writeUFWord(advanceWidthMax);
            ttt.writeFWord(minLeftSideBearing);
            ttt.writeFWord(minRightSideBearing);
            ttt.writeFWord(xMaxExtent);
            ttt.writeInt16(caretSlopeRise);
            ttt.writeInt16(caretSlopeRun);
            ttt.writeFWord(caretOffset);
            ttt.writeInt16(reserved1);
            ttt.writeInt16(reserved2);
            ttt.writeInt16(reserved3);
            ttt.writeInt16(reserved4);
            ttt.writeInt16(metricDataFormat);
            ttt.writeUInt16(numOfLongHorMetrics);
            reconstruct(ttt.getBytes());
        }
	}
}
