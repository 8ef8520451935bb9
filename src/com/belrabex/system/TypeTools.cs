using System;
using System.Globalization;
using System.Text;
using com.belrabex.std;
using com.belrabex.util.xml;

namespace com.belrabex.system
{
    /// <summary>
    /// Static helpers only; the private constructor prevents instances.
    /// </summary>
    public class TypeTools
    {
        private TypeTools()
        {
        }

        /// <summary>
        /// Cast double number to string
        /// </summary>
        /// <param name="value">the double input</param>
        /// <returns>The casted double as string</returns>
        public static String floatToString(double value)
        {
            // Invariant culture keeps '.' as the decimal separator whatever the machine locale is.
            return value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Check if string is float
        /// </summary>
        /// <param name="str">string value</param>
        /// <returns>Returns TRUE if it is Float</returns>
        public static Boolean isFloating(String str)
        {
            // Parsing uses the current culture, so the accepted separator can differ from
            // floatToString's output. Null or empty input returns false.
            float f;
            return float.TryParse(str, out f);
        }

        /// <summary>
        /// Check if a string is an integer
        /// </summary>
        /// <param name="str">string value</param>
        /// <returns>Returns TRUE if it is an integer</returns>
        public static Boolean isInteger(String str)
        {
            // Values outside the Int32 range return false, as do null and empty input.
            int a;
            return Int32.TryParse(str, out a);
        }

        /// <summary>
        /// isIdentifierPart
        /// </summary>
        /// <param name="c">c value</param>
        public static Boolean isIdentifierPart(int c)
        {
            return Char.IsLetter((char) c) || Char.IsDigit((char) c) || c == '_';
        }

        /// <summary>
        /// isIdentifierStart
        /// </summary>
        /// <param name="c">c value</param>
        public static Boolean isIdentifierStart(int c)
        {
            return Char.IsLetter((char) c) || c == '_';
        }

        public static Boolean isArray<T>(Object o)
        {
            return o is Array<T>;
        }

        public static Boolean isHash<T>(Object o)
        {
            return o is Hash<T>;
        }

        public static Bytes string2ByteData_iso8859_1(String str)
        {
            // Latin-1 gives one byte per char.
            var encoding = Encoding.GetEncoding("iso-8859-1");
            return new Bytes(encoding.GetBytes(str));
        }
    }
}
