/*
 * Reads big-endian integers from the start of a byte buffer and throws Error "Eof" past its end.
 */
namespace com.belrabex.std
{
	/// <summary>
	/// Reads big-endian values from Bytes.
	/// </summary>
	public class BytesInput
	{
		private byte[] data;
		private int pos;

		public BytesInput(Bytes b)
		{
			data = b.getData();
		}

		public int readByte()
		{
			if (pos >= data.Length)
				throw new Error("Eof");
			return data[pos++];
		}

		public int readUInt16()
		{
			int h = readByte();
			return (h << 8) | readByte();
		}

		public int readInt16()
		{
			// The cast gives the sign, so 0xFFFE reads as -2.
			return (short)readUInt16();
		}

		public int readInt32()
		{
			int h = readUInt16();
			return (h << 16) | readUInt16();
		}
	}
}
