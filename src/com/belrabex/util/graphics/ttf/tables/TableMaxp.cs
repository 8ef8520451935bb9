using System;
using com.belrabex.std;
using com.belrabex.util.json;
using com.belrabex.util.type;

namespace com.belrabex.util.graphics.ttf.tables
{
    /// <summary>
    /// http://www.microsoft.com/typography/otspec/maxp.htm
    /// Version 0.5 (0x00005000) or 1.0 (0x00010000) 
    ///
    /// Fonts with CFF data must have version 0.5, and fonts with TrueType data must have version 1.0.
    ///	fixed	version	0x00005000 for CFF data, 0x00010000 for TrueType data
    ///	uint16	numGlyphs	the number of glyphs in the font
    ///	uint16	maxPoints	points in non-composite glyph
    ///	uint16	maxContours	contours in non-composite glyph
    ///	uint16	maxComponentPoints	points in compound glyph
    ///	uint16	maxComponentContours	contours in compound glyph
    ///	uint16	maxZones	set to 2
    ///	uint16	maxTwilightPoints	points used in Twilight Zone (Z0)
    ///	uint16	maxStorage	number of Storage Area locations
    ///	uint16	maxFunctionDefs	number of FDEFs
    ///	uint16	maxInstructionDefs	number of IDEFs
    ///	uint16	maxStackElements	maximum stack depth
    ///	uint16	maxSizeOfInstructions	byte count for glyph instructions
    ///	uint16	maxComponentElements	number of glyphs referenced at top level
    ///	uint16	maxComponentDepth	levels of recursion, set to 0 if font has only simple glyphs
    /// </summary>
    public class TableMaxp : TableTTF
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		/// <param name="tag"></param>
		/// <param name="checkSum"></param>
		/// <param name="offset"></param>
		/// <param name="len"></param>
		/// <param name="bytes"></param>
		public TableMaxp(int tag, int checkSum, int offset, int len, Bytes bytes) : base(tag, checkSum, offset, len, bytes)
		{
		}
		
		public int getNumGlyphs()
		{
			return numGlyphs;
		}
		
		/// <summary>
		/// Version 0.5 tables hold only version and numGlyphs, 6 bytes in all. Returning early
		/// avoids reading past the end, and the max fields stay 0.
		/// </summary>
		public override void  readTable()
		{
			TrueTypeTools ttt = TrueTypeTools.newReader(bytes);
			this.version = ttt.readFixed();
			this.numGlyphs = ttt.readUInt16();
			// readFixed returns the raw 32-bit value, so the version is compared against its
			// packed form.
			if (this.version == 0x00005000)
				return;
			this.maxPoints = ttt.readUInt16();
			this.maxContours = ttt.readUInt16();
			this.maxComponentPoints = ttt.readUInt16();
			this.maxComponentContours = ttt.readUInt16();
			this.maxZones = ttt.readUInt16();
			this.maxTwilightPoints = ttt.readUInt16();
			this.maxStorage = ttt.readUInt16();
			this.maxFunctionDefs = ttt.readUInt16();
			this.maxInstructionDefs = ttt.readUInt16();
			this.maxStackElements = ttt.readUInt16();
			this.maxSizeOfInstructions = ttt.readUInt16();
			this.maxComponentElements = ttt.readUInt16();
			this.maxComponentDepth = ttt.readUInt16();
		}
		
		public override System.String ToString()
		{
			com.belrabex.util.json.JSon json = new com.belrabex.util.json.JSon();
			json.setAddNewLines(true);
			return json.encodeObject(serialize());
		}
		
		/// <summary>
		/// For a version 0.5 table, every max field is reported as 0 because none were read.
		/// </summary>
		public override Hash<Object> serialize()
		{
			SortedHash<Object> map = new SortedHash<Object>();
			map.set("tag", TrueTypeTools.getStringTag(tag));
			map.set("version", version);
			map.set("numGlyphs", numGlyphs);
			map.set("maxPoints", maxPoints);
			map.set("maxContours", maxContours);
			map.set("maxComponentPoints", maxComponentPoints);
			map.set("maxComponentContours", maxComponentContours);
			map.set("maxZones", maxZones);
			map.set("maxTwilightPoints", maxTwilightPoints);
			map.set("maxStorage", maxStorage);
			map.set("maxFunctionDefs", maxFunctionDefs);
			map.set("maxInstructionDefs", maxInstructionDefs);
			map.set("maxStackElements", maxStackElements);
			map.set("maxSizeOfInstructions", maxSizeOfInstructions);
			map.set("maxComponentElements", maxComponentElements);
			map.set("maxComponentDepth", maxComponentDepth);
			return map;
		}
		
		/// <summary>
		/// Version number of the maximum profile table  
		/// </summary>
		private int version;
		private int numGlyphs;
		/// <summary>
		/// Maximum points in a non-composite glyph 
		/// </summary>
		private int maxPoints;
		/// <summary>
		/// Maximum contours in a non-composite glyph
		/// </summary>
		private int maxContours;
		/// <summary>
		/// Maximum points in a composite glyph
		/// </summary>
		private int maxComponentPoints;
		/// <summary>
		/// Maximum contours in a composite glyph 
		/// </summary>
		private int maxComponentContours;
		
		/// <summary>
		/// Set to 2: otherwise must be set to 1 if the font does use the twilight zone (Z0) 
		/// </summary>
		private int maxZones;
		/// <summary>
		/// Maximum points used in Z0
		/// </summary>
		private int maxTwilightPoints;
		/// <summary>
		/// Number of Storage Area locations 
		/// </summary>
		private int maxStorage;
		/// <summary>
		/// Number of FDEFs, equal to the highest function number + 1 
		/// </summary>
		private int maxFunctionDefs;
		/// <summary>
		/// Number of IDEFs    
		/// </summary>
		private int maxInstructionDefs;
		/// <summary>
		/// Maximum stack depth
		/// </summary>
		private int maxStackElements;
		/// <summary>
		/// Maximum byte count for glyph instructions 
		/// </summary>
		private int maxSizeOfInstructions;
		
		/// <summary>
		/// Maximum number of components referenced at “top level” for any given glyph
		/// </summary>
		private int maxComponentElements;
		/// <summary>
		/// Maximum levels of recursion; 0 means only simple glyphs are contained
		/// </summary>
		private int maxComponentDepth;

        /// <summary>
        /// Only numGlyphs changes. All max fields keep the values read from the original font.
        /// </summary>
        public void reconstructTable(int numGlyphs)
        {
            this.numGlyphs = numGlyphs;
            reloadBytes();
        }

        /// <summary>
        /// Writes 6 bytes for version 0.5 and 32 bytes otherwise, mirroring readTable.
        /// </summary>
        private void reloadBytes()
        {
            TrueTypeTools ttt = TrueTypeTools.newWriter();
            ttt.writeFixed(version);
            ttt.writeUInt16(numGlyphs);
            // This check must match the one in readTable so that the rewritten table has the same
            // layout as the table that was read.
            if (version == 0x00005000)
            {
                reconstruct(ttt.getBytes());
                return;
            }
            ttt.writeUInt16(maxPoints);
            ttt.writeUInt16(maxContours);
            ttt.writeUInt16(maxComponentPoints);
            ttt.writeUInt16(maxComponentContours);
            ttt.writeUInt16(maxZones);
            ttt.writeUInt16(maxTwilightPoints);
            ttt.writeUInt16(maxStorage);
            ttt.writeUInt16(maxFunctionDefs);
            ttt.writeUInt16(maxInstructionDefs);
            ttt.writeUInt16(maxStackElements);
            ttt.writeUInt16(maxSizeOfInstructions);
            ttt.writeUInt16(maxComponentElements);
            ttt.writeUInt16(maxComponentDepth);
            reconstruct(ttt.getBytes());
        }
	}
}
