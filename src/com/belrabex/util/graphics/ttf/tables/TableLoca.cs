using System;
using com.belrabex.std;
using com.belrabex.util.json;
using com.belrabex.util.type;

namespace com.belrabex.util.graphics.ttf.tables
{
    public class TableLoca : TableTTF
	{
		/*
		 * Default constructor
		 */
		public TableLoca(int tag, int checkSum, int offset, int len, Bytes bytes) : base(tag, checkSum, offset, len, bytes)
		{
		}
		
		public int[] getOffsets()
		{
			return offsets;
		}
		
		/// <summary>
		/// Reads numGlyphs + 1 offsets; the extra one marks the end of the last glyph. Format 1
		/// stores full uint32 offsets. Any other value is read as the short form, which stores half
		/// the offset.
		/// </summary>
		public void  readLocaTable(int indexToLocFormat, int numGlyphs)
		{
			
			TrueTypeTools ttt = TrueTypeTools.newReader(bytes);
			
			offsets = new int[numGlyphs + 1];
			int i = 0;
			
			while (i < offsets.Length)
			{
				// For example, a short entry of 16 gives offset 32.
				offsets[i] = (indexToLocFormat == 1)?ttt.readUInt32():ttt.readUInt16() * 2;
				i++;
			}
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
			for (int i = 0; i < offsets.Length; i++)
			{
				list.push(offsets[i]);
			}
			map.set("offsets", list);
			return map;
		}
		
		
		
		/// <summary>
		/// Re-constructs the offsets from the lengths of the glyphs
		/// and reloads the bytes of the table.
		/// </summary>
		/// <param name="lenOfGlyphs"></param>
		/// <param name="indexToLocFormat"></param>
		public void reconstructTable(int[] lenOfGlyphs, int indexToLocFormat)
		{
			// One more position than glyphs: the last one marks the end
			// of the last glyph.
			int[] glyphPositions = new int[lenOfGlyphs.Length + 1];
			
			int pos = 0;
            
			// Reading all the Glyphs positions
			for (int i = 0; i < glyphPositions.Length - 1; i++)
			{
				glyphPositions[i] = pos;
				// For example, lengths [10, 20, 6] give offsets [0, 10, 30, 36].
				pos = pos + lenOfGlyphs[i];
			}
			glyphPositions[glyphPositions.Length - 1] = pos;
			this.offsets = glyphPositions;
			reloadBytes(indexToLocFormat);
		}
		
		/// <summary>
		/// Sets the (final) bytes for table loca
		/// </summary>
		/// <param name="indexToLocFormat"></param>
		public void reloadBytes(int indexToLocFormat)
		{
			TrueTypeTools ttt = TrueTypeTools.newWriter();
			int i = 0;
			while (i < offsets.Length)
			{
				if (indexToLocFormat == 1)
				{
					ttt.writeUInt32(offsets[i]);
				}
				else
				{
					// Short form halves each offset, so offsets must be even and at most 2 × 65535
					// to survive the round trip.
					ttt.writeUInt16(offsets[i] / 2);
				}
				i++;
			}
			this.reconstruct(ttt.getBytes());
		}
		
		
		/// <summary>
		/// Needs maxp and glyf loaded. The offset count must be numGlyphs + 1, and each gap between
		/// neighbours must equal that glyph's length in glyf.
		/// </summary>
		override public void validate(TrueTypeFont ttf)
		{
			TableGlyf glyf = ttf.getTableGlyf();
			int[] lenOfGlys = glyf.getLenOfGlyphs();
				
			// We have the position of the last glyph but not the length
			// so the loca table has to have one more reference.	
			ttf.checkValidateInt("Table Loca: Incorrect number of offsets", "offsets.length-1", "maxp.getNumGlyphs()", offsets.Length - 1, ttf.getTableMaxp().getNumGlyphs(), ToString());
			for (int i = 0; i < offsets.Length - 1; i++)
			{
				
				if (offsets[i + 1] - offsets[i] != lenOfGlys[i])
					throw new com.belrabex.std.Error("Invalid offset with index " + i);
				if (offsets[i + 1] < offsets[i])
					throw new com.belrabex.std.Error("Invalid offsets subtable");
			}
		}
		
		/// <summary>
		/// the array of positions (offsets) of the glyfs. 
		/// </summary>
		private int[] offsets;
	}

}
