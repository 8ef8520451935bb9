using System;
using System.Text;
using com.belrabex.std;
using com.belrabex.util.xml;

namespace com.belrabex.system
{
	public class Utf8
    {
        private Utf8() {}

        /// <summary>
        /// Index counts code points, so a surrogate pair yields its full value above 0xFFFF.
        /// </summary>
        public static int charCodeAt(String s, int index)
        {
            return Char.ConvertToUtf32(sub(s, index, 1), 0);
        }

		public static String characterAt(String s, int index)
        {
            return sub(s, index, 1);
        }

        public static String uchr(int code)
        {
            return Char.ConvertFromUtf32(code);
        }

        /// <summary>
        /// Counts code points, not UTF-16 units: "a" followed by one surrogate pair has Length 3
        /// but returns 2.
        /// </summary>
        public static int getLength(String s)
        {
            int c = 0;
            for (int i = 0; i < s.Length; ++i)
            {
                // A pair takes two units, so the low half is skipped here.
                if (Char.ConvertToUtf32(s, i) > 0xFFFF) ++i;
                ++c;
            }
            return c;
        }

        /*
		    In .Net UTF-16 Strings, characters may be represented
		    as having more than two bytes. This is what we call a
		    surrogate pair, and we need to identify those surrogate
		    pairs to avoid handling them as normal Unicode chars.

		    To make it more compatible with java, and specially, 
		    haxe, we rewrote this function. This one returns the
		    same amount of characters as haxe, handling surrogate
		    pairs as just one character.

		    @link http://download.microsoft.com/download/1/2/0/1207739F-2728-4A5A-8CA1-B4A73E884FCE/OpenType_Font_Development_for_Complex_Scripts.doc
		*/
		public static String sub(String s, int pos, int len)
        {
            int startPosition = offsetByCodePoints(s, 0, pos);
            // Counting starts at startPosition, so len is measured in code points from pos, not
            // from the string start.
            int endPosition = offsetByCodePoints(s, startPosition, len);
            return s.Substring(startPosition, endPosition - startPosition);
        }

        /// <summary>
        /// Returns the UTF-16 index reached after stepping codePointOffset code points from index.
        /// Stepping past the end makes ConvertToUtf32 throw.
        /// </summary>
        private static int offsetByCodePoints(String s, int index, int codePointOffset)
        {
            for(int i = 0; i < codePointOffset; ++i)
            {
                int codePoint = Char.ConvertToUtf32(s, index);
                if (codePoint > 0xFFFF)
                {
                    ++index;
                }
                ++index;
            }
            return index;
        }

        public static String fromBytes(byte[] bs)
        {
            // Invalid byte sequences decode to U+FFFD rather than throwing.
            UTF8Encoding encoding = new UTF8Encoding();
            return encoding.GetString(bs);
        }

        public static byte[] toBytes(String s)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            return encoding.GetBytes(s);
        }

        private class StringIterator : Iterator<int>
        {
            private string source;
            private int offset;
            private int n;

            public StringIterator(string s)
            {
                source = s;
                offset = 0;
                n = s.Length;
            }

            public override bool hasNext()
            {
                return offset < n;
            }

            /// <summary>
            /// Returns one code point per call, consuming two units for a surrogate pair.
            /// </summary>
            public override int next()
            {
                int c = source[offset++];
                if (c >= 0xD800 && c < 0xE000)
                    c = ((c & 0x3FF) << 10 | source[offset++] & 0x3FF) + 0x10000;
                return c;
            }
        }

        public static Iterator<int> getIterator(String s)
        {
            return new StringIterator(s);
        }
    }
}
