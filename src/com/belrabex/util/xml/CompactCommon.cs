using com.belrabex.std;

namespace com.belrabex.util.xml
{
	/**
	 * Static methods related to the compact encoding of MathML.
	 */
	public class CompactCommon {
		/// <summary>
		/// Entries are tag@code@arity triples joined by '@', so the split must yield a multiple of
		/// three fields. The arity is either an exact child count, "n+" for n or more children, or
		/// "T" for a tag whose content is text.
		/// </summary>
		public static string TAG_LIST = 
			"mi@I@T" + 
			"@mn@N@T" + 
			"@mo@O@T" + 
			"@mtext@E@T" + 
			"@mrow@W@0+" + 
			"@mfrac@F@2" + 
			"@msqrt@S@1+" + 
			"@mroot@R@2" + 
			"@mstyle@Y@1+" + 
			"@merror@me@1+" + 
			"@mpadded@pa@1+" + 
			"@mphantom@ph@1+" + 
			"@mfenced@C@0+" + 
			"@menclose@en@1+" + 
			"@msub@B@2" + 
			"@msup@P@2" + 
			"@msubsup@bp@3" + 
			"@munder@U@2" + 
			"@mover@V@2" + 
			"@munderover@uv@3" + 
			"@mmultiscripts@mu@1+" + 
			"@mtable@T@0+" +
			"@mlabeledtr@la@1+" +
			"@mtr@_@0+" +
			"@mtd@_1@1+" +
			"@mstack@st@0+" +
			"@mlongdiv@lo@3+" +
			"@msgroup@sg@0+" +
			"@msrow@sr@0+" +
			"@mscarries@sc@0+" +
			"@mscarry@sa@1+" +
			"@maction@ac@1+" +
			"@math@_@1+" +
			""
			;
		private static Hash<string> tag2encode;
		private static Hash<string> encode2tag;
		private static Hash<string> tag2args;
		private static bool initialized = false;

		/**
		 * The constructor
		 */
		public CompactCommon() {
			staticInit();
		}

		/// <summary>
		/// Builds the three tables once. It throws on a repeated tag, on a repeated code other than
		/// "_", or on an arity outside the listed set.
		/// </summary>
		public static void staticInit() { 
			if (initialized) return;
			initialized = true;
			tag2encode = new Hash<string>();
			encode2tag = new Hash<string>();
			tag2args = new Hash<string>();
			string[] s = CompactCommon.TAG_LIST.Split('@');
			for (int i = 0; i < s.Length; i += 3) {
				if (tag2encode.exists(s[i])) {
					throw new Error("Esisting tag: " + s[i]);
				}
				tag2encode.set(s[i], s[i + 1]);
				// "_" may be shared by several tags, so it gets no reverse entry, and decoding "_"
				// returns "_" itself.
				if (!s[i + 1].Equals("_")) {
					if (encode2tag.exists(s[i + 1])) {
						throw new Error("Esisting encoding " + s[i + 1] + " for tag: " + s[i]);
					}
					encode2tag.set(s[i + 1], s[i]);
				}
				string args = s[i + 2];
				if (args.Equals("0") ||
					args.Equals("1") ||
					args.Equals("2") ||
					args.Equals("3") ||
					args.Equals("0+")||
					args.Equals("1+")||
					args.Equals("2+")||
					args.Equals("3+")||
					args.Equals("T")) {
					tag2args.set(s[i], args);
				} else {
					throw new Error("Unknown argument number " + args);
				}
			}
		}

		/**
		 * Checks if the char integer code is a digit.
		 * 
		 * @param c an integer representing a char
		 * @return true if its a digit
		 */
		public static bool isDigit(int c) {
			return c >= '0' && c <= '9';
		}

		/**
		 * Checks if the char integer code is a letter.
		 * 
		 * @param c an integer representing a char
		 * @return true if its a letter
		 */
		public static bool isLetter(int c) {
			return WCharacterBase.isIdentifier(c);
		}

		/**
		 * Checks if the char integer code is a math operator.
		 * 
		 * @param c an integer representing a char
		 * @return true if its an operator
		 */
		public static bool isOperator(int c) {
			return WCharacterBase.isOp(c);
		}

		/**
		 * Checks if all the chars of the string are identifier chars.
		 * 
		 * @param str a string
		 * @return true if its identifier chars
		 */
		public static bool isMi(string str) {
			// An empty string gives false. isMn and isMo follow the same rule.
			if (str.Length > 0) {
				int l = str.Length;
				for (int i = 0; i < l; i++) {
					int c = str[i];
					if (!WCharacterBase.isIdentifier(c)) {
						return false;
					}
				}
				return true;
			} else {
				return false;
			}
		}

		/**
		 * Checks if all the chars of the string are digits.
		 * 
		 * @param str a string
		 * @return true if its digits
		 */
		public static bool isMn(string str) {
			if (str.Length > 0) {
				int l = str.Length;
				for (int i = 0; i < l; i++) {
					int c = str[i];
					if (!WCharacterBase.isDigit(c)) {
						return false;
					}
				}
				return true;
			} else {
				return false;
			}
		}

		/**
		 * Checks if all the chars of the string are operators.
		 * 
		 * @param str a string
		 * @return true if its operators
		 */
		public static bool isMo(string str) {
			if (str.Length > 0) {
				int l = str.Length;
				for (int i = 0; i < l; i++) {
					int c = str[i];
					if (!WCharacterBase.isOp(c)) {
						return false;
					}
				}
				return true;
			} else {
				return false;
			}
		}

		/**
		 * Compact Encoding of the given tag
		 * 
		 * @param s the tag
		 * @return the compact encoded
		 */
		public static string encodeTag(string s) {
			// Unknown tags pass through unchanged, and decodeTag does the same for unknown codes.
			string r = tag2encode.get(s);
			if (r == null) return s;
			else return r;
		}

		/**
		 * Compact Decoding of the given path
		 * 
		 * @param s the path
		 * @return the compact decoded
		 */
		public static string decodeTag(string s) {
			string r = encode2tag.get(s);
			if (r == null) return s;
			else return r;
		}

		/**
		 * Gets the arguments for the given path
		 * 
		 * @param s the tag
		 * @return the arguments
		 */
		public static string args(string s) {
			// Returns null for a tag not in the table.
			return tag2args.get(s);
		}

		/**
		 * Checks if the tag is a generic tag
		 * 
		 * @param str the tag
		 * @return true if its a generic tag
		 */
		public static bool isGenericTag(string str) {
			return str.Equals("mrow") ||
			       str.Equals("mtd") ||
			       str.Equals("mtr");
		}

		/**
		 * Check if the tag has a variable number of childs
		 * 
		 * @param str the tag
		 * @return true if its a variable number of childs tag
		 */
		public static bool isVariableChilds(string str) {
			// True only for "n+" arities. "T", exact counts and unknown tags give false.
			string ch = tag2args.get(str);
			if (ch != null) return ch.EndsWith("+");
			return false;
		}
	}
}
