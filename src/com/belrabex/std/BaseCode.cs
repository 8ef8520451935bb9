/*
 * Converts bytes to and from text over an alphabet by packing bits, most significant first, into a
 * shift buffer, nbits bits per character.
 */
using System;

namespace com.belrabex.std
{
	/// <summary>
	/// Haxe BaseCode: encodes bytes with an alphabet of 2^n characters ('=' padding is skipped when decoding).
	/// </summary>
	public class BaseCode
	{
		private byte[] alphabet;
		private int nbits;

		public BaseCode(Bytes alphabet)
		{
			this.alphabet = alphabet.getData();
			// nbits becomes the smallest n with 2^n at least the alphabet length, so 64 characters
			// give 6.
			while ((1 << nbits) < this.alphabet.Length)
				nbits++;
		}

		public virtual Bytes encodeBytes(Bytes b)
		{
			BytesOutput o = new BytesOutput();
			int buf = 0, bits = 0;
			foreach (byte x in b.getData())
			{
				buf = (buf << 8) | x;
				bits += 8;
				while (bits >= nbits)
				{
					bits -= nbits;
					o.writeByte(alphabet[(buf >> bits) & ((1 << nbits) - 1)]);
				}
			}
			if (bits > 0)
				o.writeByte(alphabet[(buf << (nbits - bits)) & ((1 << nbits) - 1)]);
			return o.getBytes();
		}

		public virtual Bytes decodeBytes(Bytes b)
		{
			BytesOutput o = new BytesOutput();
			int buf = 0, bits = 0;
			foreach (byte x in b.getData())
			{
				int v = System.Array.IndexOf(alphabet, x);
				if (v < 0)
					continue;
				buf = (buf << nbits) | v;
				bits += nbits;
				if (bits >= 8)
				{
					bits -= 8;
					o.writeByte(buf >> bits);
				}
			}
			return o.getBytes();
		}
	}
}
