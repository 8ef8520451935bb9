using System.IO;

namespace com.belrabex.std
{
	/// <summary>
	/// Writes big-endian values to a growing buffer.
	/// </summary>
	public class BytesOutput
	{
		private MemoryStream stream = new MemoryStream();

		public void writeByte(int c)
		{
			stream.WriteByte((byte)c);
		}

		/** Writes the low 16 bits of the value. */
		public void writeUInt16(int x)
		{
			// writeByte keeps only the low 8 bits, so 0x1234 writes 0x12 and then 0x34.
			writeByte(x >> 8);
			writeByte(x);
		}

		public void writeInt32(int x)
		{
			// The high half goes first, the order BytesInput.readInt32 reads back.
			writeUInt16(x >> 16);
			writeUInt16(x);
		}

		public void write(Bytes b)
		{
			stream.Write(b.getData(), 0, b.Length);
		}

		public Bytes getBytes()
		{
			return new Bytes(stream.ToArray());
		}
	}
}
