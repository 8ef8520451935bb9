/*
 * Keeps the given array itself rather than a copy, so ofData and getData share it with the caller
 * and writes on either side show in the other; only sub copies.
 */
using System;
using System.Text;

namespace com.belrabex.std
{
	/// <summary>
	/// Haxe Bytes: a fixed-length byte buffer.
	/// </summary>
	public class Bytes
	{
		private byte[] data;

		public Bytes(byte[] data)
		{
			this.data = data;
		}

		public static Bytes alloc(int length)
		{
			return new Bytes(new byte[length]);
		}

		public static Bytes ofData(byte[] data)
		{
			return new Bytes(data);
		}

		/** The UTF-8 bytes of the string. */
		public static Bytes ofString(string s)
		{
			return new Bytes(Encoding.UTF8.GetBytes(s));
		}

		public byte[] getData()
		{
			return data;
		}

		public int Length
		{
			get { return data.Length; }
		}

		public Bytes sub(int pos, int len)
		{
			byte[] r = new byte[len];
			// Array.Copy throws when pos + len runs past the end.
			System.Array.Copy(data, pos, r, 0, len);
			return new Bytes(r);
		}

		public string toHex()
		{
			StringBuilder sb = new StringBuilder();
			foreach (byte b in data)
				sb.Append(b.ToString("x2"));
			return sb.ToString();
		}

		/** The bytes read as UTF-8 text. */
		public string toString()
		{
			return Encoding.UTF8.GetString(data);
		}

		public override string ToString()
		{
			return toString();
		}
	}
}
