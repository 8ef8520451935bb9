/*
 * Reads or writes binary font data over one byte stream, counting every byte it reads or writes.
 * newReader wraps the given bytes for reading and newWriter creates an empty output; each instance
 * is used in one direction, since only that stream is created. The typed read and write methods
 * map TrueType field types to integer reads and writes of the stream and add their size to a
 * shared counter reported by getTotalSizeBytesUsed. Static helpers convert tags, raw bytes and
 * name strings.
 */
using System;
using System.Web;
using com.belrabex.system;
using com.belrabex.util;
using com.belrabex.util.type;
using com.belrabex.util.xml;
namespace com.belrabex.util.graphics.ttf{
	public class TrueTypeTools{
		/// <summary>
		/// Sum of the sizes of every read and write since creation or the last call to empty.
		/// </summary>
		private int bytesUsed;
		private com.belrabex.std.BytesInput bi;
		private com.belrabex.std.BytesOutput bo;
		public static TrueTypeTools newReader(com.belrabex.std.Bytes bytes){
			TrueTypeTools tools = new TrueTypeTools();
			tools.bi = new com.belrabex.std.BytesInput(bytes);
			tools.bytesUsed = 0;
			return tools;
		}
		public static TrueTypeTools newWriter(){
			TrueTypeTools tools = new TrueTypeTools();
			tools.bytesUsed = 0;
			tools.bo = new com.belrabex.std.BytesOutput();
			return tools;
		}
		private TrueTypeTools(){
		}
	
		/// <summary>
		/// Resets the counter and, for a writer, starts a new empty output; a reader keeps its
		/// current position.
		/// </summary>
		public void empty(){
			this.bytesUsed = 0;
			if (this.bo != null){
				this.bo = new com.belrabex.std.BytesOutput();
			}
		}
	
		public void writeUInt16(int c){
			this.bytesUsed += 2;
			this.bo.writeUInt16(c);
		}
	
		/// <summary>
		/// Written through writeUInt16, so signed and unsigned values both take two bytes.
		/// </summary>
		public void writeInt16(int c){
			this.bytesUsed += 2;
			this.bo.writeUInt16(c);
		}
	
		/// <summary>
		/// Writes the high 32 bits, then the low 32 bits; the ulong cast makes the shift fill with
		/// zeros.
		/// </summary>
		public void writeLongDateTime(long l){
			this.bytesUsed += 8;
			int high = (int)((ulong)l >> 32);
			this.bo.writeInt32(high);
			int low = ((int)(l));
			this.bo.writeInt32(low);
		}
	
		public void writeUFWord(int c){
			this.bytesUsed += 2;
			this.bo.writeUInt16(c);
		}
	
		public void writeFWord(int c){
			this.bytesUsed += 2;
			this.bo.writeUInt16(c);
		}
	
		public void writeUInt32(int c){
			this.bytesUsed += 4;
			this.bo.writeInt32(c);
		}
	
		public void writeBytes(com.belrabex.std.Bytes bytes){
			this.bytesUsed += bytes.Length;
			this.bo.write(bytes);
		}
	
		public void writeByte(int c){
			this.bytesUsed++;
			this.bo.writeByte(c);
		}
	
		public void writeFixed(int c){
			this.bytesUsed += 4;
			this.bo.writeInt32(c);
		}
	
		public void writeUInt8(int c){
			this.writeByte(c);
		}
	
		public void writeGlyphID(int c){
			this.writeUInt16(c);
		}
	
		public int readFixed(){
			this.bytesUsed += 4;
			return this.bi.readInt32();
		}
	
		public int readUFWord(){
			this.bytesUsed += 2;
			// Masking with 65535 turns the signed 16-bit read into 0 to 65535, for example -1 into
			// 65535.
			return this.bi.readInt16() & 65535;
		}
	
		public int readFWord(){
			this.bytesUsed += 2;
			return this.bi.readInt16();
		}
	
		public int readOffset(){
			this.bytesUsed += 2;
			return this.bi.readUInt16();
		}
	
		public int readUInt16(){
			this.bytesUsed += 2;
			return this.bi.readUInt16();
		}
	
		public int readInt16(){
			this.bytesUsed += 2;
			return this.bi.readInt16();
		}

        public int readByte() {
			this.bytesUsed++;
			return this.bi.readByte();
		}
	
		/// <summary>
		/// Returns the 32 bits as a signed int, so values above 2147483647 come back negative;
		/// printUInt32 shows them unsigned.
		/// </summary>
		public int readUInt32(){
			this.bytesUsed += 4;
			return this.bi.readInt32();
		}
	
		public int readFixed32(){
			this.bytesUsed += 4;
			return this.bi.readInt32();
		}

        public long readLongDateTime() {
            this.bytesUsed += 8;
            int high = this.bi.readInt32();
            int low = this.bi.readInt32();
            // low is masked to 32 bits so that a negative low half does not sign-extend over high.
            return (((long)(high)) << 32) | (low & 4294967295L);
        }

        public static short readShortFrom2Bytes(byte high, byte low)
        {
            // The short cast makes the result signed; for example 0xFF, 0xFE gives -2.
            return (short)((high << 8) | (low & 255));
        }

        public static int readIntFrom4Bytes(byte b1, byte b2, byte b3, byte b4)
        {
            // b1 is the most significant byte and b4 the least.
            return ((b1 & 255) << 24) | ((b2 & 255) << 16) | ((b3 & 255) << 8) | (b4 & 255);
        }
	
		/// <summary>
		/// The top two bits of the first byte are a signed integer part (2 and 3 mean -2 and -1)
		/// and the other 14 bits a fraction over 16384. Example: bytes 0x70, 0x00 give i = 1 and c
		/// = 12288, so 1.75; bytes 0xC0, 0x00 give -1.0.
		/// </summary>
		public double readF2Dot14(){
			this.bytesUsed += 2;
			int t = this.bi.readByte();
			int fract = this.bi.readByte();
			int c = fract + ((t & 63) << 8);
			int i = t >> 6;
			if (i >= 2){
				i -= 4;
			}
			return i + (double) c / 16384;
		}
	
		public int readGlyphID(){
			return this.readUInt16();
		}
	
		public byte[] getBytes(){
			return this.bo.getBytes().getData();
		}
	
		public int getTotalSizeBytesUsed(){
			return this.bytesUsed;
		}
	
		public static string printUInt32(int i){
			// Example: -1 prints as 4294967295.
			return "" + (i & 4294967295L);
		}
	
		/// <summary>
		/// Reads the four bytes from most to least significant as characters, so 0x41424344 gives
		/// ABCD.
		/// </summary>
		public static string getStringTag(int originalTag){
			int c4 = originalTag & 255;
			int c3 = (originalTag >> 8) & 255;
			int c2 = (originalTag >> 16) & 255;
			int c1 = (originalTag >> 24) & 255;
			return com.belrabex.std.Std.fromCharCode(c1) + com.belrabex.std.Std.fromCharCode(c2) + com.belrabex.std.Std.fromCharCode(c3) + com.belrabex.std.Std.fromCharCode(c4);
		}
	
		/// <summary>
		/// Copies tableLength bytes from src, starting at tableOffset, into the start of dest.
		/// </summary>
		public static void copyBytes(byte[] dest, byte[] src, int tableOffset, int tableLength){
			int i = 0;
			while (i < tableLength){
				dest[i] = src[i + tableOffset];
				i++;
			}
		}
	
		/// <summary>
		/// Encodings 0 and 3 read two bytes per character, high byte first, so n is halved from
		/// bytes to characters: 6 bytes give 3 characters, and an odd last byte is skipped. Any
		/// other encoding reads one byte per character.
		/// </summary>
		public static string bytes2string(byte[] b, int i0, int n, int encoding){
			com.belrabex.std.StringBuf sb = new com.belrabex.std.StringBuf();
			if (encoding == 1){
			}
			else if (encoding == 0 || encoding == 3){
				n >>= 1;
			}
			int i = 0;
			while (i < n){
				int l;
				if (encoding == 0 || encoding == 3){
					l = (b[i0 + 2 * i + 1] & 255) + ((b[i0 + 2 * i] & 255) << 8);
				}
				else{
					l = b[i0 + i] & 255;
				}
				sb.add(com.belrabex.std.Std.fromCharCode(l));
				i++;
			}
			return sb.ToString();
		}
	
		public void writeOffset(int offset){
			this.writeUInt16(offset);
		}

     }
}
