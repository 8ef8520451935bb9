using System;
using System.Globalization;
using com.belrabex.std;

namespace com.belrabex.util.xml
{
	/// <summary>
	/// Character classes of Unicode code points.
	/// </summary>
	public class WCharacterBase
	{
		public static bool isDigit(int c)
		{
			return c >= '0' && c <= '9';
		}

		public static bool isLetter(int c)
		{
			return c >= 0 && c <= 0x10FFFF && Char.IsLetter(Std.fromCharCode(c), 0);
		}

		/** Letters, as in the name of an identifier. */
		public static bool isIdentifier(int c)
		{
			return isLetter(c);
		}

		/** Greek and Coptic block. */
		public static bool isGreek(int c)
		{
			return c >= 0x370 && c <= 0x3FF;
		}

		/** Math symbols and punctuation, as in an operator. */
		public static bool isOp(int c)
		{
			if (c > 0xFFFF)
				return false;
			switch (Char.GetUnicodeCategory((char)c))
			{
				case UnicodeCategory.MathSymbol:
				case UnicodeCategory.DashPunctuation:
				case UnicodeCategory.OpenPunctuation:
				case UnicodeCategory.ClosePunctuation:
				case UnicodeCategory.OtherPunctuation:
					return true;
			}
			return c >= 0x2200 && c <= 0x22FF;
		}
	}
}
