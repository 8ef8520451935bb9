using System;
using System.Text;

namespace com.belrabex.std
{
	/// <summary>
	/// Haxe StringBuf.
	/// </summary>
	public class StringBuf
	{
		private StringBuilder sb = new StringBuilder();

		public void add(object x)
		{
			// Null is added as the four letters "null" rather than skipped.
			sb.Append(x == null ? "null" : x.ToString());
		}

		/** Adds a Unicode code point, or one UTF-16 unit. */
		public void addChar(int c)
		{
			sb.Append(Std.fromCharCode(c));
		}

		public override string ToString()
		{
			return sb.ToString();
		}
	}
}
