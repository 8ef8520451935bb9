using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace com.belrabex.std
{
	/// <summary>
	/// Haxe Std and String helpers.
	/// </summary>
	public class Std
	{
		/** Reads the leading signed decimal or "0x" hexadecimal integer, as Haxe does; 0 where Haxe gives null. */
		public static int parseInt(string s)
		{
			// Group 1 is the sign, group 2 holds hex digits and group 3 decimal digits; trailing
			// text is ignored, so "12px" gives 12.
			Match m = Regex.Match(s, "^\\s*([+-]?)(?:0[xX]([0-9a-fA-F]+)|([0-9]+))");
			if (!m.Success)
				return 0;
			// Eight hex digits can give a negative value ("FFFFFFFF" is -1), and decimal text
			// beyond the int range throws.
			int n = m.Groups[2].Success ? Convert.ToInt32(m.Groups[2].Value, 16) : int.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture);
			return m.Groups[1].Value == "-" ? -n : n;
		}

		public static double parseFloat(string s)
		{
			return double.Parse(s, CultureInfo.InvariantCulture);
		}

		/** The string of one Unicode code point, or of one UTF-16 unit (a lone surrogate half). */
		public static string fromCharCode(int c)
		{
			// Below 0x10000 the value is cast to a single char, so surrogate halves pass through
			// unchanged.
			return c < 0x10000 ? ((char)c).ToString() : Char.ConvertFromUtf32(c);
		}

		public static int charCodeAt(string s, int i)
		{
			return s[i];
		}

		public static Array<string> Split(string s, string sep)
		{
			Array<string> a = new Array<string>();
			foreach (string p in s.Split(new string[] { sep }, StringSplitOptions.None))
				a.push(p);
			return a;
		}

		public static Array<string> split(string s, string sep)
		{
			return Split(s, sep);
		}

		public static string substr(string s, int pos, int len)
		{
			return s.Substring(pos, len);
		}

		public static bool @is(object o, System.Type t)
		{
			return o != null && t.IsInstanceOfType(o);
		}

		public static bool isInteger(string s)
		{
			int i;
			return int.TryParse(s, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out i);
		}
	}
}
