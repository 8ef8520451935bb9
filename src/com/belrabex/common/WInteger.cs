using System;

namespace com.belrabex.common
{
	/// <summary>
	/// Integer helpers.
	/// </summary>
	public class WInteger
	{
		public static int max(int a, int b)
		{
			return a > b ? a : b;
		}

		public static int min(int a, int b)
		{
			return a < b ? a : b;
		}

		/** Parses hexadecimal digits, with or without a leading '#'. */
		public static int parseHex(string s)
		{
			return Convert.ToInt32(s.TrimStart('#'), 16);
		}

		/** Upper-case hexadecimal of value with at least digits digits. */
		public static string toHex(int value, int digits)
		{
			return value.ToString("X" + digits);
		}
	}
}
