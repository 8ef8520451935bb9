using System;
using System.Text;
using System.Linq;

namespace com.belrabex.std
{
	/// <summary>
	/// Provides utility methods for the <c>String</c> type.
	/// </summary>
	/// <remarks>
	/// This class provides several utility methods for the <c>String</c> type that are not
	/// provided by Haxe or C#.
	/// </remarks>
	public class StringTools
	{
		/// <summary>
		/// Replaces occurrences of a substring within some text with another string.
		/// </summary>
		/// <param name="text">
		/// The text to replace the substring. Cannot be <c>null</c>.
		/// </param>
		/// <param name="target">
		/// The substring whose occurrences within <paramref name="text"/> will be replaced
		/// to a different string. This cannot be an empty string.
		/// </param>
		/// <param name="replacement">
		/// The string to replace the occurrences of <paramref name="target"/> in
		/// <paramref name="text"/>. This cannot be <c>null</c> but it can be an empty string. 
		/// </param>
		/// <returns>
		/// The new string where the occurrences of <paramref name="target"/> within
		/// <paramref name="text"/> will be replaced by <paramref name="replacement"/>.
		/// </returns>
		public static string replace(string text, string target, string replacement)
		{
			// Replaces every ordinal occurrence; an empty target makes string.Replace throw.
			return text.Replace(target, replacement);
		}

		/// <summary>
		/// Indicates whether some text starts with a given substring.
		/// </summary>
		/// <param name="s">
		/// Text to check. Cannot be <c>null</c>.
		/// </param>
		/// <param name="start">
		/// Substring to compare with. Cannot be <c>null</c>.
		/// </param>
		/// <returns>
		/// <c>true</c> if <paramref name="s"/> starts with <paramref name="start"/>,
		/// <c>false</c> otherwise.
		/// </returns>
		public static Boolean StartsWith(String s, String start)
		{
			// Ordinal, so the result does not depend on the current culture.
			return s.StartsWith(start, StringComparison.Ordinal);
		}

		/// <summary>
		/// Indicates whether some text ends with a given substring.
		/// </summary>
		/// <param name="s">
		/// Text to check. Cannot be <c>null</c>.
		/// </param>
		/// <param name="ends">
		/// Substring to compare with. Cannot be <c>null</c>.
		/// </param>
		/// <returns>
		/// <c>true</c> if <paramref name="s"/> ends with <paramref name="ends"/>,
		/// <c>false</c> otherwise.
		/// </returns>
		public static Boolean EndsWith(String s, String ends)
		{
			// Ordinal as well, so culture rules never make different strings match.
			return s.EndsWith(ends, StringComparison.Ordinal);
		}

		/// <summary>
		/// URL encodes a text.
		/// </summary>
		/// <param name="s">
		/// Text to URL encode. Cannot be <c>null</c>.
		/// </param>
		/// <returns>The text URL encoded.</returns>
		public static string urlEncode(string s)
		{
			// EscapeDataString encodes a space as %20, not as +.
			return Uri.EscapeDataString(s);
		}
	
		/// <summary>
		/// URL decodes a text.
		/// </summary>
		/// <param name="s">
		/// Text to URL decode. Cannot be <c>null</c>.
		/// </param>
		/// <returns>The text URL decoded.</returns>
		public static string urlDecode(string s)
		{
			// Only %XX sequences are decoded, so a + stays a plus sign.
			return Uri.UnescapeDataString(s);
		}

		/// <summary>
		/// Indicates whether a position in a string contains a whitespace.
		/// </summary>
		/// <param name="s">
		/// Some text. Cannot be <c>null</c>.
		/// </param>
		/// <param name="pos">
		/// Position to check.
		/// </param>
		/// <returns>
		/// <c>true</c> if the character at position <paramref name="pos"/> in
		/// <paramref name="s"/> is a whitespace.
		/// </returns>
		/// <remarks>
		/// A whitespace is a space or a control character from tab to carriage return.
		/// </remarks>
		public static Boolean isSpace(String s, Int32 pos)
		{
			// A position outside the string gives false instead of throwing.
			if (s.Length > 0 && pos >= 0 && pos < s.Length)
			{
				var c = Std.charCodeAt(s, pos);
				// Codes 9 to 13 are tab, line feed, vertical tab, form feed and carriage return.
				return c == 32 || (c >= 9 && c <= 13);
			}
			return false;
		}

		/// <summary>
		/// Removes the whitespaces at the beginning and the end of some text.
		/// </summary>
		/// <param name="s">
		/// Text to trim. Cannot be <c>null</c>.
		/// </param>
		/// <returns>
		/// The substring of <paramref name="s"/> without whitespaces at the beginning or
		/// the end.
		/// </returns>
		public static String Trim(String s)
		{
			// Empty input is returned as is.
			if (s.Length <= 0)
				return s;
			int start = 0;
			int end = s.Length;
			while (start < s.Length && StringTools.isSpace(s, start))
				start++;
			// end never passes start, so an all-space string gives an empty result.
			while (end > start && StringTools.isSpace(s, end - 1))
				end--;
			// For example, "  ab " gives start 2 and end 4, so the result is "ab".
			return Std.substr(s, start, end - start);
		}

		/// <summary>
		/// Converts an integer to a hexadecimal string with uppercase.
		/// </summary>
		/// <param name="n">
		/// Integer to convert.
		/// </param>
		/// <param name="digits">
		/// Number of digits of <paramref name="n"/>.
		/// </param>
		/// <returns>
		/// A string with the hexadecimal representation of <paramref name="n"/> using
		/// <paramref name="digits"/>.
		/// </returns>
		/// <remarks>
		/// For example, <c>StringTools.hex(255, 4)</c> returns <c>"00FF"</c>.
		/// </remarks>
		public static String hex(Int32 n, Int32 digits)
		{
			// The X format pads to at least digits characters but never truncates; a negative n
			// prints its 32-bit two's complement, so -1 gives FFFFFFFF.
			return n.ToString("X" + digits);
		}
		
		/// <summary>
		/// Arranges two strings.
		/// </summary>
		/// <param name="s1">
		/// First string.
		/// </param>
		/// <param name="s2">
		/// Second string.
		/// </param>
		/// <returns>
		/// <c>0</c> if <paramref name="s1"/> and <paramref name="s2"/> are equal. A negative
		/// number if <paramref name="s1"/> precedes <paramref name="s2"/>. A positive number if
		/// <paramref name="s2"/> precedes <paramref name="s1"/>.
		/// </returns>
		public static int compare(String s1, String s2)
		{
			// CompareTo uses the current culture, not ordinal order.
			return s1.CompareTo(s2);
		}

		/// <summary>
		/// Converts the content of string to a byte array in a specific-platform way
		/// </summary>
		/// <param name="str">The string to convert to byte array</param>
		/// <returns>
		/// A byte array with the content of <paramref name="str"/>
		/// </returns>
		public static byte[] string2Bytes(string str)
		{
			// ISO-8859-1 maps code points 0 to 255 to one byte each; any other character becomes
			// '?'.
			return Encoding.GetEncoding("ISO-8859-1").GetBytes(str);
		}

		/// <summary>
		/// Indicates whether a haXe hash object is a hash.
		/// </summary>
		/// <param name="obj">
		/// HaXe hash object to check.
		/// </param>
		/// <typeparam name="T">
		/// Type of the elements contained in the hash object
		/// </typeparam>
		/// <returns>
		/// <c>true</c> if the object is a haXe hash object; otherwise, <c>false</c>.
		/// </returns>
		public bool isHash<T>(object obj)
		{
			// True only for Hash<T> or a subclass with this exact T; a Hash of another element
			// type gives false.
			return obj is Hash<T>;
		}
	
		/// <summary>
		/// Indicates whether a haXe array object is an actual haXe array.
		/// </summary>
		/// <param name="o">
		/// HaXe object to check.
		/// </param>
		/// <typeparam name="T">
		/// Type of the elements contained in the haXe array.
		/// </typeparam>
		/// <returns>
		/// <c>true</c> if the object is a haXe array; otherwise, <c>false</c>.
		/// </returns>
		public static bool isArray<T>(object o)
		{
			// As with isHash, the element type must match T exactly.
			return o is Array<T>;
		}
	}

}
