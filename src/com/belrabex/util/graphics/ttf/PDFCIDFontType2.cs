using System;
using com.belrabex.std;

namespace com.belrabex.util.graphics.ttf
{
    /// <summary>
    /// Holds the values for a PDF Type0 font with a CIDFontType2 descendant, its FontDescriptor and
    /// its FontFile2 stream. Getters return text ready to write: names get a leading "/" and
    /// strings get parentheses. The defaults Identity-H and Identity CIDToGIDMap make each written
    /// code a glyph index.
    /// </summary>
    public class PDFCIDFontType2
	{
		
		/// <summary>
		/// Function to get the DescendantFonts Reference.
		/// </summary>
		/// <returns> the DescendantFonts Reference. </returns>
		public int getDescendantFontsReference()
		{
			return DescendantFontsReference;
		}
		
		public void  setDescendantFontsReference(int reference)
		{
			DescendantFontsReference = reference;
		}
		

		
		/// <summary>
		/// function to get the Encoding of the Font with the / at the begining.
		/// </summary>
		/// <returns> the Encoding. </returns>
		public string getEncoding()
		{
			// The "/" is added on every call, so the stored value must not start with one, or the
			// output becomes "//".
			return "/" + Encoding;
		}
		
		
		
		/// <summary>
		/// Function to get the Subtype Font with / at the begining.
		/// </summary>
		/// <returns> Substype Font. </returns>
		public string getSubstypeFont()
		{
			return "/" + SubtypeFont;
		}
		
		/// <summary>
		/// Function to get Default Width for every char.
		/// </summary>
		/// <returns> Default Width. </returns>
		public string getDW()
		{
			// Default width for any CID that has no W entry, in glyph space units of 1/1000 em.
			return "" + DW;
		}

		
		/// <summary>
		/// Function to get the CIDSystemInfo Reference.
		/// </summary>
		/// <returns> the CIDSystemInfo Reference. </returns>
		public int getCIDSystemInfoReference()
		{
			return CIDSystemInfoReference;
		}
		
		
		/// <summary>
		/// Function to get the CIDToGIDMap.
		/// </summary>
		/// <returns> the CIDToGIDMap with / at because it is a type name. </returns>
		public string getCIDToGIDMap()
		{
			return "/" + CIDToGIDMap;
		}
		
		/// <summary>
		/// Function to get the Ordering.
		/// </summary>
		/// <returns> the Ordering. </returns>
		public string getOrdering()
		{
			// Ordering and Registry are stored with their parentheses already, so they are
			// returned unchanged, unlike the name getters.
			return Ordering;
		}
		
		/// <summary>
		/// Function to get the Registry.
		/// </summary>
		/// <returns> the Registry. </returns>
		public string getRegistry()
		{
			return Registry;
		}
		
		/// <summary>
		/// Function to get the Supplement.
		/// </summary>
		/// <returns> the Supplement. </returns>
		public string getSupplement()
		{
			return Supplement;
		}
		/// <summary>
		/// Function to get the Type Font.
		/// </summary>
		/// <returns> the Type Font. </returns>
		public string getTypeFont()
		{
			return "/" + TypeFont;
		}
		
		/// <summary>
		/// Function to get the Flags.
		/// </summary>
		/// <returns> the Flags. </returns>
		public string getFlags()
		{
			return Flags;
		}
		
		/// <summary>
		/// Function to get the Type Font Descriptor.
		/// </summary>
		/// <returns> the Type Font Descriptor with / at the begining because it is a name type. </returns>
		public string getTypeFontDescriptor()
		{
			return "/" + TypeFontDescriptor;
		}
		
		/// <summary>
		/// Function to get the Subtype.
		/// </summary>
		/// <returns> the Subtype with / at the begining because it is a name type. </returns>
		public string getSubtype()
		{
			return "/" + SubtypeFont;
		}
		
		/// <summary>
		/// Function to get the Subtype CID.
		/// </summary>
		/// <returns> the Subtype CID with / at the begining because it is a name type. </returns>
		public string getSubtypeCID()
		{
			return "/" + SubtypeCID;
		}
		
		
		/// <summary>
		/// Function to introduce the BaseFont.
		/// </summary>
		/// <param name="baseFont"> the baseFont ( don't put / at the begining). </param>
		public void  setBaseFont(string baseFont)
		{
			// Also overwrites FontName and FontFamily. Call setFontName after this if those must
			// differ from BaseFont.
			BaseFont = baseFont;
			FontName = baseFont;
			FontFamily = baseFont;
		}
		
		/// <summary>
		/// Function to get the BaseFont.
		/// </summary>
		/// <returns> the BaseFont with / at the beggining because it is a name type. </returns>
		public string getBaseFont()
		{
			// With no BaseFont set, this returns "/" alone, since concatenating a null string adds
			// nothing.
			return "/" + BaseFont;
		}
		
		
		/// <summary>
		/// Function to introduce the FontName.
		/// </summary>
		/// <param name="name"> the fontName (should be the same as baseFont but withous / at the begiining) </param>
		public void  setFontName(string name)
		{
			// FontFamily is overwritten too, so the two always match after this call.
			FontName = name;
			FontFamily = name;
		}
		
		/// <summary>
		/// Function to get the FontName.
		/// </summary>
		/// <returns> FontName as it was introduced. </returns>
		public string getFontName()
		{
			return FontName;
		}
		
		/// <summary>
		/// Function to get the FontFamily.
		/// </summary>
		/// <returns> FontFamily with ( ) because it is a string. </returns>
		public string getFontFamily()
		{
			// A null FontFamily gives "()".
			return "(" + FontFamily + ")";
		}

		
		
		/// <summary>
		/// Function to introduce the FontDescriptor reference.
		/// </summary>
		/// <param name="reference"> the number of Font descriptor reference. </param>
		public void  setFontDescriptor(int reference)
		{
			FontDescriptorReference = reference;
		}
		
		/// <summary>
		/// Function to know the Font Descriptor Reference.
		/// </summary>
		/// <returns> the FontDescriptorReference. </returns>
		public int getFontDescriptor()
		{
			return FontDescriptorReference;
		}
		
		
		/// <summary>
		/// Function to introduce the bounding box.
		/// </summary>
		/// <param name="fontBBox"> the bounding box with and array of 4 positions: minX,minY,maxX,maxY. </param>
		public void  setFontBBox(int[] fontBBox)
		{
			// Values are written in array order with no length check. For example, {-10, -200,
			// 1000, 900} becomes "[ -10 -200 1000 900 ]". A null array throws.
			StringBuf fb = new StringBuf();
			fb.add("[ ");
			for (int i = 0; i < fontBBox.Length; i++)
			{
				fb.add(fontBBox[i] + " ");
			}
			fb.add("]");
			FontBBox = fb.ToString();
		}
		
		/// <summary>
		/// Function to get the Font Box.
		/// </summary>
		/// <returns> the FontBox with actual the array wroten as a "[ ]" string </returns>
		public string getFontBBox()
		{
			return FontBBox;
		}
		
		
		/// <summary>
		/// function to introduce the Italic Angle.
		/// </summary>
		/// <param name="italicAngle"> the Italic Angle with an int. </param>
		public void  setItalicAngle(int italicAngle)
		{
			ItalicAngle = "" + italicAngle;
		}
		/// <summary>
		/// Function to get the Italic Angle.
		/// </summary>
		/// <returns> the String referring to the Italic Angle. </returns>
		public string getItalicAngle()
		{
			return ItalicAngle;
		}
		
		
		/// <summary>
		/// Function to introduce the Ascent (yMax) and caculate the Cap height.
		/// </summary>
		/// <param name="ascent"> the ascent (yMax) value in an int </param>
		public void  setAscent(int ascent)
		{
			Ascent = "" + ascent;
			// CapHeight has no value of its own and always equals the last ascent given.
			CapHeight = Ascent;
		}
		
		/// <summary>
		/// Function to get the Ascent (yMax).
		/// </summary>
		/// <returns> the Ascent with a string. </returns>
		public string getAscent()
		{
			return Ascent;
		}
		
		/// <summary>
		/// Function to get the Cap Height.
		/// </summary>
		/// <returns> the Cap Height with a string. </returns>
		public string getCapHeight()
		{
			return CapHeight;
		}
		
		
		/// <summary>
		/// Function to introduce the Descent (yMin).
		/// </summary>
		/// <param name="descent"> the descent (yMin) value in an int. </param>
		public void  setDescent(int descent)
		{
			Descent = "" + descent;
		}
		
		/// <summary>
		/// Function to get the Descent.
		/// </summary>
		/// <returns> the Descent as a string. </returns>
		public string getDescent()
		{
			return Descent;
		}
		
		
		/// <summary>
        /// Function to introduce the StemV value.
		/// </summary>
		/// <param name="stemV"> the StemV in an int. </param>
		public void  setStemV(int stemV)
		{
			StemV = "" + stemV;
		}
		
		/// <summary>
        /// Function to get the StemV value.
		/// </summary>
		/// <returns> the StemV as a string. </returns>
		public string getStemV()
		{
			return StemV;
		}
		
		
		/// <summary>
		/// Function to introduce the FontFile2 reference.
		/// </summary>
		/// <param name="reference"> the FontFile2 reference. </param>
		public void  setFontFile2(int reference)
		{
			FontFile2Reference = reference;
		}
		
		/// <summary>
		/// Function to get the FontFile2 Reference.
		/// </summary>
		/// <returns> FontFile2 Reference. </returns>
		public int getFontFile2()
		{
			return FontFile2Reference;
		}
		
		
		/// <summary>
		/// Function to introduce the length1.
		/// </summary>
		/// <param name="length1"> the length1 int value </param>
		public void  setLength1FontFile2(int length1)
		{
			// Length1 is the byte count of the font program before encoding, while Length is the
			// byte count of the stream as stored. With a hexadecimal filter, Length is about twice
			// Length1.
			Length1FontFile2 = "" + length1;
		}
		
		/// <summary>
		/// Function to get Length1FontFile2.
		/// </summary>
		/// <returns> Length1FontFile2 as a string. </returns>
		public string getLength1FontFile2()
		{
			return Length1FontFile2;
		}
		
		
		/// <summary>
		/// Function to introduce the Length value.
		/// </summary>
		/// <param name="length"> the length int value. </param>
		public void  setLengthFontFile2(int length)
		{
			LengthFontFile2 = "" + length;
		}
		
		/// <summary>
		/// Function to get the Length value.
		/// </summary>
		/// <returns> Length as a string. </returns>
		public string getLengthFontFile2()
		{
			return LengthFontFile2;
		}
		

		
		/// <summary>
		/// Function to introduce the stream in Hexadecimal. 
		/// </summary>
		/// <param name="stream"> the stream. </param>
		public void  setStreamFontFile2(string stream)
		{
			// Stored as given. It must already be encoded with the filter that setFilter names.
			StreamFontFile2 = stream;
		}
		
		/// <summary>
		/// Function to get the StreamFontFile2.
		/// </summary>
		/// <returns> the StreamFontFile2. </returns>
		public string getStreamFontFile2()
		{
			return StreamFontFile2;
		}
		
		/// <summary>
		/// Function to get the Filter.
		/// </summary>
		/// <returns> the filter as name type (put / at beggining) and hexadecimal filter. </returns>
		public string getFilter()
		{
			return "/" + FilterFontFile2;
		}
		
		/// <summary>
		/// Function to introduce the Filter.
		/// </summary>
		/// <param name="filter">  value ( has to be the hexadecimal one). </param>
		public void  setFilter(System.String filter)
		{
			// Pass the filter name without "/", because getFilter adds it.
			FilterFontFile2 = filter;
		}


        public void setCIDSystemInfoReference(int reference)
        {
            this.CIDSystemInfoReference = reference;
        }

        /// <summary>
        /// Name-valued fields are stored without "/", and string-valued fields with their
        /// parentheses, to match what each getter adds.
        /// </summary>
        private System.String Encoding = "Identity-H";
        private System.String SubtypeFont = "Type0";
        private System.String TypeFont = "Font";
        /// <summary>
        /// Object references stay 0 until their setters are called.
        /// </summary>
        private int DescendantFontsReference;
        private System.String BaseFont;
        private System.String CIDToGIDMap = "Identity";
        private int CIDSystemInfoReference;
        private System.String SubtypeCID = "CIDFontType2";
        private int DW = 1000;
        private System.String Ordering = "(Identity)";
        private System.String Registry = "(Adobe)";
        private System.String Supplement = "0";
        private int FontDescriptorReference;
        private System.String Flags = "196612";
        private System.String TypeFontDescriptor = "FontDescriptor";
        private System.String FontBBox;
        private System.String ItalicAngle;
        private System.String Ascent;
        private System.String CapHeight;
        private System.String Descent;
        private System.String StemV = "32766";
        private int FontFile2Reference;
        private System.String FontName;
        private System.String FontFamily;
        private System.String Length1FontFile2;
        private System.String LengthFontFile2;
        private System.String StreamFontFile2;
        private System.String FilterFontFile2;
	}
}
