using System;
using com.belrabex.std;
using com.belrabex.util.json;
using com.belrabex.system;
using com.belrabex.util.type;

namespace com.belrabex.util.graphics.ttf
{
	/// <summary>
	/// Class that saves a glyph of a .ttf.
	/// </summary>
	public class Glyph
	{
		private Bytes bytes;
		
		
		
		public void  setBytes(Bytes bytes)
		{
			this.bytes = bytes;
		}
		
		public Bytes getBytes()
		{
			return bytes;
		}
		
		public int getLen()
		{
			// Throws NullReferenceException if setBytes has not been called yet, because bytes
			// starts as null.
			return bytes.Length;
		}
		
		
		/// <summary>
		/// Creates a Glyph with its number of contours and its bounding box.
		/// </summary>
        public Glyph(int numberOfContours, int xMin, int yMin, int xMax, int yMax)
        {
            this.numberOfContours = numberOfContours;
            this.xMin = xMin;
            this.yMin = yMin;
            this.xMax = xMax;
            this.yMax = yMax;
        }
		
		/// <summary>
		/// The order xMin, yMin, xMax, yMax is the same order that PDFCIDFontType2.setFontBBox
		/// writes out.
		/// </summary>
		public int[] getGlyphBoundingBox()
		{
			return new int[]{xMin, yMin, xMax, yMax};
		}
		

		
		public override System.String ToString()
		{
			JSon json = new JSon();
			json.setAddNewLines(true);
			return json.encodeObject(this.serialize());
		}
		
		public Hash<Object> serialize()
		{
			SortedHash<Object> map = new SortedHash<Object>();
			
			Base64 base64 = new Base64();
			// Only the raw glyph bytes are serialized, as Base64 so the JSON holds text. The
			// contour count and the bounding box are left out.
			Bytes encoded = base64.encodeBytes(bytes);
			
			
			map.set("glyphDataAll", encoded.ToString());
			return map;
		}
		
		
		
		
		/// <summary>
		/// If the number of contours is greater than or equal to zero, this is a single glyph; 
		/// If negative, this is a composite glyph.
		/// </summary>
		private int numberOfContours;
		/// <summary>
		/// xMin: minimum x for coordinate data.
		/// </summary>
		private int xMin;
		/// <summary>
		/// yMin: minimum y for coordinate data.
		/// </summary>
		private int yMin;
		/// <summary>
		/// xMax: maximum x for coordinate data.
		/// </summary>
		private int xMax;
		/// <summary>
		/// yMax: maximum y for coordinate data.
		/// </summary>
		private int yMax;
	}
}
