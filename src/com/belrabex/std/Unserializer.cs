using System;

namespace com.belrabex.std
{
	/// <summary>
	/// Reads a subset of the Haxe serialization format: arrays, integers, zero and null.
	/// </summary>
	public class Unserializer
	{
		private string buf;
		private int pos;
	
		private Unserializer(string s)
		{
			buf = s;
			pos = 0;
		}

		public static object run(string s)
		{
			return new Unserializer(s).unserialize();
		}

		/// <summary>
		/// Unserializes the value found at the current position of the buffer.
		/// </summary>
		/// <returns>The unserialized value.</returns>
		object unserialize()
		{
			// Reading past the end makes the string indexer throw IndexOutOfRangeException.
			int typeCode = Std.charCodeAt(buf, pos++);
			
			switch (typeCode)
			{
			// "a"
			case 97:
				Array<object> array = new Array<object>();
				while (true)
				{
					int code = Std.charCodeAt(buf, pos);
					// "h"
					if (code.Equals(104))
					{
						pos++;
						break;
					}
					// "u"
					else if (code.Equals(117))
					{
						pos++;
						// For example, "u3" stands for three nulls in a row.
						int length = readDigits();
						for (int i = 0; i < length; i++)
						{
							array.push(null);
						}
					}
					else
					{
						array.push(this.unserialize());
					}
				}
				return array;
			// "i"
			case 105:
				// For example, "i-42" gives -42.
				return this.readDigits();
			// "z"
			case 122:
				return 0;
			// "n"
			case 110:
				return null;
			default:
				throw new Error("Object class not implemented: " + Std.fromCharCode(typeCode) + ".");
			}
		}
	
		/// <summary>
		/// Parses an integer found at the current position of the buffer.
		/// </summary>
		/// <returns>The parsed number.</returns>
		int readDigits()
		{
			int number = 0;
			int code = Std.charCodeAt(buf, pos);
			bool neg = false;
			if (code.Equals(45))
			{
				neg = true;
				pos++;
				code = Std.charCodeAt(buf, pos);
			}
			while (code >= 48 && code <= 57)
			{
				number = (number * 10) + (code - 48);
				pos++;
				// Stops at the end of the buffer so the last digit never indexes past it; "i12" at
				// the very end reads 12.
				if (!(pos < buf.Length))
				{
					break;
				}
				code = Std.charCodeAt(buf, pos);
			}
			return neg ? -number : number;
		}
	}
}
