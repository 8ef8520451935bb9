using System;
using com.belrabex.std;

namespace com.belrabex.util.graphics.ttf
{
    

	/// <summary>
	/// Class that saves all the PDF information needed for a font.
	/// </summary>
	public class PDFTrueTypeFont
	{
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
			return "/" + Subtype;
		}
		
		
		/// <summary>
		/// Function to introduce to ToUnicode as a string.
		/// </summary>
		/// <param name="toUnicode">  string that explains the relation between the unicode and the char value in the TT Font </param>
		public void  setToUnicode(string toUnicode)
		{
			ToUnicode = toUnicode;
		}
		/// <summary>
		/// Function to get the ToUnicode as a string.
		/// </summary>
		/// <returns> the string that explains the relation between the unicode and the char value in the TT Font. </returns>
		public string getToUnicode()
		{
			return ToUnicode;
		}


		/// <summary>
		/// Function to introduce the toUnicodeReference as an int.
		/// </summary>
		/// <param name="reference"> the int that introduces the number object of TT_Font. </param>
		public void  setToUnicodeReference(int reference)
		{
			ToUnicodeReference = reference;
		}
		
		/// <summary>
		/// Function to get the ToUnicodeReference as an int.
		/// </summary>
		/// <returns> the number object of TT_Font as an int. </returns>
		public int getToUnicodeReference()
		{
			return ToUnicodeReference;
		}
		
		
		/// <summary>
		/// Function to introduce the baseFont as a string.
		/// </summary>
		/// <param name="baseFont"> the baseFont string </param>
		public void  setBaseFont(System.String baseFont)
		{
			BaseFont = "/" + baseFont;
		}
		
		/// <summary>
		/// Function to know the baseFont as a string. (starts with /)
		/// </summary>
		/// <returns> the string with the baseFont. </returns>
		public string getBaseFont()
		{
			return BaseFont;
		}
		
		/// <summary>
		/// Function to introduce the name of the TT_Font. 
		/// </summary>
		/// <param name="name"> the name of the TT_Font in a string. </param>
		public void  setName(string name)
		{
			Name = name;
			FontName = name;
		}
		

		/// <summary>
		/// Function to know the Name of the TT_Font.
		/// </summary>
		/// <returns> the Name of the TT_Font as a string. </returns>
		public string getName()
		{
			return Name;
		}

        /// <summary>
        /// Function to know the FontName of the TT_Font.
        /// </summary>
        /// <returns> the FontName of the TT_Font as a string. </returns>
		public string getFontName()
		{
			return FontName;
		}
		
		
		/// <summary>
		/// Function to introduce the min char value. The First char.
		/// </summary>
		/// <param name="firstChar"> the int value of the first char. </param>
		public void  setFirstChar(int firstChar)
		{
			FirstChar = "" + firstChar;
		}
		
		/// <summary>
		/// Function to get the first char of the TT_Font.
		/// </summary>
		/// <returns> as string in PDF the first char of the TT_Font. </returns>
		public string getFirstChar()
		{
			return FirstChar;
		}
		
		
		/// <summary>
		/// Function to introduce the max char value. The Last char.
		/// </summary>
		/// <param name="lastChar"> the int value of the last char. </param>
		public void  setLastChar(int lastChar)
		{
			LastChar = "" + lastChar;
		}
		
		/// <summary>
		/// Function to get the last char of the TT_Font.
		/// </summary>
		/// <returns> as string in PDF the last char of the TT_Font. </returns>
		public string getLastChar()
		{
			return LastChar;
		}
		

		/// <summary>
		/// Function to introduce the widths of every char in an array. (up to lastChar-firstChar)
		/// </summary>
		/// <param name="widths"> the lists of char widths. </param>
		public void  setWidths(int[] widths)
		{
			StringBuf fb = new StringBuf();
			fb.add("[ ");
			for (int i = 0; i < widths.Length - 1; i++) // -1 take care of the last position
			{
				fb.add(widths[i] + " ");
			}
			fb.add("]");
			Widths = fb.ToString();
		}
		
		/// <summary>
		/// Function to get the widths of the TT_Font.
		/// </summary>
		/// <returns> as string in PDF the widths of the TT_Font. </returns>
		public string getWidths()
		{
			return Widths;
		}
		
		
		/// <summary>
		/// Function to introduce the FontDescriptorin a reference int.
		/// </summary>
		/// <param name="reference"> the reference number to the FontDescriptor object. </param>
		public void  setFontDescriptor(int reference)
		{
			FontDescriptorReference = reference;
		}
		
		/// <summary>
		/// Function to get the reference of the FontDescriptor object in int. 
		/// </summary>
		/// <returns> the reference number as reference to the FontDescriptor object. </returns>
		public int getFontDescriptor()
		{
			return FontDescriptorReference;
		}
		
		/// <summary>
		/// Function to introduce the bounding box of the TT_Font in PDF version (An array represented by a string NOT BY ARRAY OF INT)
		/// </summary>
		/// <param name="fontBBox"> the array of int with the bounding box of the TT_Font in form of PDF. </param>
		public void  setFontBBox(int[] fontBBox)
		{
			StringBuf f = new StringBuf();
			f.add("[ ");
			for (int i = 0; i < fontBBox.Length; i++)
			{
				f.add(fontBBox[i] + " ");
			}
			f.add("]");
			FontBBox = f.ToString();
		}
		
		/// <summary>
		/// Function to get the PDF type bounding box of the TT_Font. (Array represented by a string NOT BY INT ARRAY)
		/// </summary>
		/// <returns> the Bounding Box of the TT_Font in PDF version. ( an array in string format) </returns>
		public string getFontBBox()
		{
			return FontBBox;
		}
		
		
		/// <summary>
		/// Function to introduce the Italic Angle of the TT_Font.
		/// </summary>
		/// <param name="italicAngle"> the Italic Angle of the TT_Font. </param>
		public void  setItalicAngle(int italicAngle)
		{
			ItalicAngle = "" + italicAngle;
		}
		
		/// <summary>
		/// Function to get the italicAngle in string format for PDF.
		/// </summary>
		/// <returns> the string of italic angle in format for PDF. </returns>
		public string getItalicAngle()
		{
			return ItalicAngle;
		}

        /// <summary>
        /// Function to introduce the yMax value of the TT_Font, and will introduce simultaneously the cap heihgt.
        /// </summary>
        /// <param name="ascent"> the yMax value of the TT_Font in int. </param>
		public void  setAscent(int ascent)
		{
			Ascent = "" + ascent;
			CapHeight = Ascent;
		}

		/// <summary>
		/// Function to get the yMax value in type string for PDF.
		/// </summary>
		/// <returns> the yMaxValue of the TT_Font in string format. </returns>
		public string getAscent()
		{
			return Ascent;
		}

		
		/// <summary>
		/// Function to get the Value of the Cap Height of the TT_Font.
		/// </summary>
		/// <returns> the Cap Height of the TT_Font in a string. </returns>
		public string getCapHeight()
		{
			return CapHeight;
		}
		

		/// <summary>
		/// Function to introduce the yMin value of the TT_Font in an int.
		/// </summary>
		/// <param name="descent"> the descent value of the TT_Font in int. </param>
		public void  setDescent(int descent)
		{
			Descent = "" + descent;
		}
		/// <summary>
		/// Function to get the descent value of the TT_Font.
		/// </summary>
		/// <returns> the descent value of the TT_Font as a string. </returns>
		public string getDescent()
		{
			return Descent;
		}
		

		
		/// <summary>
		/// Function to introduce the StemV value of the TT_Font.
		/// </summary>
		/// <param name="stemV"> the StemV value. </param>
		public void  setStemV(int stemV)
		{
			StemV = "" + stemV;
		}
		/// <summary>
		/// Function to get the StemV Value.
		/// </summary>
		/// <returns> the stemV value in string. </returns>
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
		public void  setStreamFontFile2(System.String stream)
		{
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
			FilterFontFile2 = filter;
		}
		
		private System.String Name;
		private System.String FontName;
		private System.String BaseFont;
		private System.String FirstChar;
		private System.String LastChar;
		private System.String Widths;
		private int FontDescriptorReference;
		private int ToUnicodeReference;
		private System.String ToUnicode;
		private System.String TypeFont = "Font";
		private System.String Subtype = "TrueType";
		private System.String FontBBox;
		private System.String ItalicAngle;
		private System.String Ascent;
		private System.String Descent;
		private System.String TypeFontDescriptor = "FontDescriptor";
		private System.String Flags = "4";
		private System.String CapHeight;
		private System.String StemV;
		private int FontFile2Reference;
		private System.String Length1FontFile2;
		private System.String LengthFontFile2;
		private System.String StreamFontFile2;
		private System.String FilterFontFile2;
	}
}
