using System;
using System.Globalization;

namespace com.belrabex.std
{
	/// <summary>
	/// Haxe Std and String helpers.
	/// </summary>
	public class Std
	{
		/** Parses a decimal or "0x" hexadecimal integer. */
		public static int parseInt(string s)
		{
			s = s.Trim();
			if (s.StartsWith("0x") || s.StartsWith("0X"))
				return Convert.ToInt32(s.Substring(2), 16);
			return int.Parse(s, CultureInfo.InvariantCulture);
		}

		public static double parseFloat(string s)
		{
			return double.Parse(s, CultureInfo.InvariantCulture);
		}

		/** The string of one Unicode code point. */
		public static string fromCharCode(int c)
		{
			return Char.ConvertFromUtf32(c);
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
