/*
 * Converts between CSS text and program values: colors as hex strings, names and integers, lengths
 * in px or pt, percentages, and style declarations held in a Hash keyed by camelCase property
 * names. hashToCss and cssToHash are the two directions of the declaration format. They rely on
 * the camelCase and hyphen converters, and hashToCss takes a fixed key order from sort. fontFamily
 * values with spaces are quoted on the way out and unquoted on the way in. Color names resolve
 * through a static table shared by nameToColor and colorToName, filled the first time either one
 * needs it. colorToInt, pixelsToInt and percentageToFloat return 0 for null and for formats they
 * do not recognise.
 */
using System;
using com.belrabex.common;
using com.belrabex.std;
using com.belrabex.system;

namespace com.belrabex.util.css
{
    /// <summary>
    /// Static helpers only; the one piece of shared state is the color-name table, which stays null
    /// until a color lookup first needs it.
    /// </summary>
    public class CSSUtils
    {
	    // pt to px
	    public static readonly double PT_TO_PX = 1.34;

		// COLORS
		private static Hash<String> conversion;

		/// <summary>
		/// Builds the CSS named-color table into a local hash, keyed by lowercase name with
		/// lowercase six-digit hex values. Several names share a value, gray and grey for instance,
		/// which matters for the reverse lookup in colorToName.
		/// </summary>
		private static void initConversion()
		{
			/// COLORS
			Hash<String> conversion = new Hash<String> ();
			conversion.set ("black", "#000000");
			conversion.set ("silver", "#c0c0c0");
			conversion.set ("gray", "#808080");
			conversion.set ("white", "#ffffff");
			conversion.set ("maroon", "#800000");
			conversion.set ("red", "#ff0000");
			conversion.set ("purple", "#800080");
			conversion.set ("fuchsia", "#ff00ff");
			conversion.set ("green", "#008000");
			conversion.set ("lime", "#00ff00");
			conversion.set ("olive", "#808000");
			conversion.set ("yellow", "#ffff00");
			conversion.set ("navy", "#000080");
			conversion.set ("blue", "#0000ff");
			conversion.set ("teal", "#008080");
			conversion.set ("aqua", "#00ffff");
			conversion.set ("orange", "#ffa500");
			conversion.set ("aliceblue", "#f0f8ff");
			conversion.set ("antiquewhite", "#faebd7");
			conversion.set ("aquamarine", "#7fffd4");
			conversion.set ("azure", "#f0ffff");
			conversion.set ("beige", "#f5f5dc");
			conversion.set ("bisque", "#ffe4c4");
			conversion.set ("blanchedalmond", "#ffebcd");
			conversion.set ("blueviolet", "#8a2be2");
			conversion.set ("brown", "#a52a2a");
			conversion.set ("burlywood", "#deb887");
			conversion.set ("cadetblue", "#5f9ea0");
			conversion.set ("chartreuse", "#7fff00");
			conversion.set ("chocolate", "#d2691e");
			conversion.set ("coral", "#ff7f50");
			conversion.set ("cornflowerblue", "#6495ed");
			conversion.set ("cornsilk", "#fff8dc");
			conversion.set ("crimson", "#dc143c");
			conversion.set ("darkblue", "#00008b");
			conversion.set ("darkcyan", "#008b8b");
			conversion.set ("darkgoldenrod", "#b8860b");
			conversion.set ("darkgray", "#a9a9a9");
			conversion.set ("darkgreen", "#006400");
			conversion.set ("darkgrey", "#a9a9a9");
			conversion.set ("darkkhaki", "#bdb76b");
			conversion.set ("darkmagenta", "#8b008b");
			conversion.set ("darkolivegreen", "#556b2f");
			conversion.set ("darkorange", "#ff8c00");
			conversion.set ("darkorchid", "#9932cc");
			conversion.set ("darkred", "#8b0000");
			conversion.set ("darksalmon", "#e9967a");
			conversion.set ("darkseagreen", "#8fbc8f");
			conversion.set ("darkslateblue", "#483d8b");
			conversion.set ("darkslategray", "#2f4f4f");
			conversion.set ("darkslategrey", "#2f4f4f");
			conversion.set ("darkturquoise", "#00ced1");
			conversion.set ("darkviolet", "#9400d3");
			conversion.set ("deeppink", "#ff1493");
			conversion.set ("deepskyblue", "#00bfff");
			conversion.set ("dimgray", "#696969");
			conversion.set ("dimgrey", "#696969");
			conversion.set ("dodgerblue", "#1e90ff");
			conversion.set ("firebrick", "#b22222");
			conversion.set ("floralwhite", "#fffaf0");
			conversion.set ("forestgreen", "#228b22");
			conversion.set ("gainsboro", "#dcdcdc");
			conversion.set ("ghostwhite", "#f8f8ff");
			conversion.set ("gold", "#ffd700");
			conversion.set ("goldenrod", "#daa520");
			conversion.set ("greenyellow", "#adff2f");
			conversion.set ("grey", "#808080");
			conversion.set ("honeydew", "#f0fff0");
			conversion.set ("hotpink", "#ff69b4");
			conversion.set ("indianred", "#cd5c5c");
			conversion.set ("indigo", "#4b0082");
			conversion.set ("ivory", "#fffff0");
			conversion.set ("khaki", "#f0e68c");
			conversion.set ("lavender", "#e6e6fa");
			conversion.set ("lavenderblush", "#fff0f5");
			conversion.set ("lawngreen", "#7cfc00");
			conversion.set ("lemonchiffon", "#fffacd");
			conversion.set ("lightblue", "#add8e6");
			conversion.set ("lightcoral", "#f08080");
			conversion.set ("lightcyan", "#e0ffff");
			conversion.set ("lightgoldenrodyellow", "#fafad2");
			conversion.set ("lightgray", "#d3d3d3");
			conversion.set ("lightgreen", "#90ee90");
			conversion.set ("lightgrey", "#d3d3d3");
			conversion.set ("lightpink", "#ffb6c1");
			conversion.set ("lightsalmon", "#ffa07a");
			conversion.set ("lightseagreen", "#20b2aa");
			conversion.set ("lightskyblue", "#87cefa");
			conversion.set ("lightslategray", "#778899");
			conversion.set ("lightslategrey", "#778899");
			conversion.set ("lightsteelblue", "#b0c4de");
			conversion.set ("lightyellow", "#ffffe0");
			conversion.set ("limegreen", "#32cd32");
			conversion.set ("linen", "#faf0e6");
			conversion.set ("mediumaquamarine", "#66cdaa");
			conversion.set ("mediumblue", "#0000cd");
			conversion.set ("mediumorchid", "#ba55d3");
			conversion.set ("mediumpurple", "#9370db");
			conversion.set ("mediumseagreen", "#3cb371");
			conversion.set ("mediumslateblue", "#7b68ee");
			conversion.set ("mediumspringgreen", "#00fa9a");
			conversion.set ("mediumturquoise", "#48d1cc");
			conversion.set ("mediumvioletred", "#c71585");
			conversion.set ("midnightblue", "#191970");
			conversion.set ("mintcream", "#f5fffa");
			conversion.set ("mistyrose", "#ffe4e1");
			conversion.set ("moccasin", "#ffe4b5");
			conversion.set ("navajowhite", "#ffdead");
			conversion.set ("oldlace", "#fdf5e6");
			conversion.set ("olivedrab", "#6b8e23");
			conversion.set ("orangered", "#ff4500");
			conversion.set ("orchid", "#da70d6");
			conversion.set ("palegoldenrod", "#eee8aa");
			conversion.set ("palegreen", "#98fb98");
			conversion.set ("paleturquoise", "#afeeee");
			conversion.set ("palevioletred", "#db7093");
			conversion.set ("papayawhip", "#ffefd5");
			conversion.set ("peachpuff", "#ffdab9");
			conversion.set ("peru", "#cd853f");
			conversion.set ("pink", "#ffc0cb");
			conversion.set ("plum", "#dda0dd");
			conversion.set ("powderblue", "#b0e0e6");
			conversion.set ("rosybrown", "#bc8f8f");
			conversion.set ("royalblue", "#4169e1");
			conversion.set ("saddlebrown", "#8b4513");
			conversion.set ("salmon", "#fa8072");
			conversion.set ("sandybrown", "#f4a460");
			conversion.set ("seagreen", "#2e8b57");
			conversion.set ("seashell", "#fff5ee");
			conversion.set ("sienna", "#a0522d");
			conversion.set ("skyblue", "#87ceeb");
			conversion.set ("slateblue", "#6a5acd");
			conversion.set ("slategray", "#708090");
			conversion.set ("slategrey", "#708090");
			conversion.set ("snow", "#fffafa");
			conversion.set ("springgreen", "#00ff7f");
			conversion.set ("steelblue", "#4682b4");
			conversion.set ("tan", "#d2b48c");
			conversion.set ("thistle", "#d8bfd8");
			conversion.set ("tomato", "#ff6347");
			conversion.set ("turquoise", "#40e0d0");
			conversion.set ("violet", "#ee82ee");
			conversion.set ("wheat", "#f5deb3");
			conversion.set ("whitesmoke", "#f5f5f5");
			conversion.set ("yellowgreen", "#9acd32");
			conversion.set ("rebeccapurple", "#663399");
			// Published only when filled, for threads that convert at the same time
			CSSUtils.conversion = conversion;
		}

        /// <summary>
        /// Accepts "#rgb", "#rrggbb" or a color name and returns the value parsed from six hex
        /// digits. A name is first turned into hex by nameToColor, so an unknown name becomes
        /// "#000" and ends as 0, the same result as black.
        /// </summary>
        public static int colorToInt(String color)
        {
            if (color == null)
            {
	            return 0;
            }
	        color = color.Trim();
            int size = color.Length;
	        if (size == 0)
	        {
		        return 0;
	        }
	        if (color[0] != '#')
	        {
                color = nameToColor(color);
		        // The length must be read again because a name and its hex form differ in length,
		        // and the branches below choose by length.
		        size = color.Length;
	        }
	        if (size == 4)
	        {
                // The short form doubles each digit, so "#abc" becomes "aabbcc"; the '#' at index
                // 0 is left out.
                color = "" + color[1] + color[1] + color[2] + color[2] + color[3] + color[3];
	        }
	        else if (size == 7)
            {
                color = color.Substring(1, 6);
            }
            else
	        {
		        // Any other length after trimming, such as "#abcd" or "#aabbccdd", gives 0.
		        return 0;
	        }
	        return WInteger.parseHex(color);
        }

	    /// <summary>
	    /// Prefixes '#' to the hex text of the value, asking WInteger.toHex for six digits, the
	    /// same width that colorToInt reads back.
	    /// </summary>
	    public static String intToColor(int color)
        {
            return ("#" + WInteger.toHex(color, 6));
        }

        /// <summary>
        /// Builds the table on first use, then looks the name up as given, with no case folding
        /// done here. Unknown names fall back to the short black form "#000", which colorToInt
        /// accepts as a four-character color.
        /// </summary>
        public static String nameToColor(String name)
        {
        	if (conversion == null) {
				initConversion ();
			}
            if (conversion.exists(name))
            {
                return conversion.get(name);
            }
            return "#000";
        }

        /// <summary>
        /// Reads a length as whole pixels: "12px" gives 12, and "10pt" gives (int)(1.34 * 10) = 13,
        /// the cast dropping the 0.4. Null gives 0.
        /// </summary>
        public static int pixelsToInt(String pixels)
        {
            if (pixels == null)
            {
	            return 0;
            }
	        pixels = pixels.Trim();
	        if (StringTools.EndsWith(pixels, "px"))
	        {
		        return Std.parseInt(pixels.Substring(0, pixels.Length - 2));
	        }
	        else if (StringTools.EndsWith(pixels, "pt"))
	        {
		        return (int)(PT_TO_PX * Std.parseInt(pixels.Substring(0, pixels.Length - 2)));
	        }
	        else
	        {
		        int n = Std.parseInt(pixels);
		        // A bare number is accepted only if its parsed value prints back as the exact
		        // trimmed text, so "15" gives 15 while "15em" or "015" give 0.
		        if (pixels.Equals("" + n))
		        {
			        return n;
		        }
	        }
	        return 0;
        }

	    /// <summary>
	    /// Returns the number before a trailing '%' without scaling it: "50%" gives 50, not 0.5.
	    /// Text without '%' and null both give 0.
	    /// </summary>
	    public static double percentageToFloat(String percentage)
        {
            if (percentage == null)
            {
	            return 0;
            }
	        percentage = percentage.Trim();
	        if (StringTools.EndsWith(percentage, "%"))
	        {
		        return Std.parseFloat(percentage.Substring(0, percentage.Length - 1));
	        }
	        return 0;
        }

	    /// <summary>
	    /// Serializes declarations sorted by key, with ';' between them and none at the end. For
	    /// example, fontSize "12px" and fontFamily "Times New Roman" give "font-family:'Times New
	    /// Roman';font-size:12px". The sort makes the output independent of the hash's key order.
	    /// </summary>
	    public static String hashToCss(Hash<String >hash)
        {
            if (hash == null)
	        {
		        return "";
            }
            StringBuf buffer = new StringBuf();
            Iterator<String >it = hash.keys();
	        Array<String > keys = new Array<String >();
            while (it.hasNext())
	        {
		        keys.push(it.next());
	        }
	        CSSUtils.sort(keys);
	        for (int i = 0; i < keys.Length; i++)
	        {
		        String key = keys[i];
		        if (i > 0)
		        {
			        buffer.add(";");
		        }
		        buffer.add(CSSUtils.camelCaseToHyphenDelimited(key));
		        buffer.add(":");
		        String val = hash.get(key);
		        // Only the camelCase key fontFamily is quoted, and only when its value contains a
		        // space; cssToHash strips these quotes again.
		        if (key.Equals("fontFamily") && val.IndexOf(" ") != -1)
		        {
			        val = '\'' + val + '\'';
		        }
		        buffer.add(val);
	        }
	        return buffer.ToString();
        }

        /// <summary>
        /// Parses "name: value; ..." into a hash keyed by camelCase names with trimmed values.
        /// Pieces without a colon, such as the empty text after a trailing ';', are skipped. Each
        /// piece is split on every colon and only the second part is kept, so any text after a
        /// second colon in a value is dropped.
        /// </summary>
        public static Hash<String> cssToHash(String css)
        {
	        String[] declarations = css.Split (';');
	        Hash<String> result = new Hash<String> ();
	        for (int i = 0; i < declarations.Length; i++)
	        {
		        String decString = declarations [i];
		        String[] dec = decString.Split(':');
		        if (dec.Length < 2)
		        {
			        continue; // Something not well formed, ignore it.
		        }
                dec[0] = CSSUtils.hyphenDelimitedToCamelCase(dec[0].Trim());
		        dec [1] = dec [1].Trim ();
		        if (dec [0].Equals ("fontFamily") && isMultipleWordValue (dec [1])) {
			        // Removes the first and last characters, the quotes confirmed by
			        // isMultipleWordValue, so "'Times New Roman'" becomes Times New Roman.
			        dec [1] = dec [1].Substring (1, dec [1].Length - 2);
		        }
		        result.set (dec [0], dec [1]);
	        }
	        return result;
        }

        /// <summary>
        /// True only for text wrapped in a matching pair of double or single quotes. The length
        /// check stops a lone quote character, which both starts and ends with a quote, from being
        /// accepted and then cut with a negative length.
        /// </summary>
        private static bool isMultipleWordValue(String value)
        {
	        if (value.Length < 2) {
				return false;
			}
	        if (StringTools.StartsWith (value, "\"") && StringTools.EndsWith (value, "\"")) {
				return true;
			}
	        if (StringTools.StartsWith (value, "'") && StringTools.EndsWith (value, "'")) {
				return true;
			}
	        return false;
        }

        /// <summary>
        /// Puts a '-' before each ASCII capital from A to Z and lowercases that letter, so
        /// "fontFamily" becomes "font-family". A leading capital also gets a hyphen, so "Foo"
        /// becomes "-foo". Other characters are copied unchanged.
        /// </summary>
        public static String camelCaseToHyphenDelimited(String camel)
        {
	        int a = "A"[0];
	        int z = "Z"[0];
	        int i = 0;
	        String buffer = "";
	        while (i < camel.Length) {
		        int c = camel[i];
		        String ca = camel.Substring(i, 1);
		        if (a <= c && c <= z) {
			        buffer = buffer + "-" + ca.ToLower();
		        }
		        else {
			        buffer += ca;
		        }
                i++;
            }
            return buffer;
        }

        /// <summary>
        /// Reverses camelCaseToHyphenDelimited. The first piece is kept as written, and each later
        /// non-empty piece gets its first letter uppercased and the rest lowercased. So
        /// "font-family" becomes "fontFamily", and "FONT-FAMILY" becomes "FONTFamily".
        /// </summary>
        public static String hyphenDelimitedToCamelCase(String hyphen)
        {
            Iterator<String> it = Std.Split (hyphen, "-").iterator ();
	        if (!it.hasNext ()) {
				return "";
			}
            String camel = it.next();
	        while (it.hasNext()) {
		        String next = it.next();
		        if (next.Length > 0) {
			        camel = camel + next.Substring(0, 1).ToUpper() + next.Substring(1).ToLower();
		        }
	        }
	        return camel;
        }

        /// <summary>
        /// Sorts in place, ascending by String.CompareTo, which compares by the current culture. It
        /// swaps a[i] with each later element that compares smaller, taking about n²/2 comparisons
        /// for n keys.
        /// </summary>
        public static void sort(Array<String> a)
        {
            int n = a.Length;
	        for (int i = 0; i < n; i++) {
		        for (int j = i + 1; j < n; j++) {
			        String first = a[i];
			        String second = a[j];
			        if (first.CompareTo(second) > 0) {
				        a[i] = second;
				        a[j] = first;
			        }
		        }
	        }
        }

        /// <summary>
        /// Reverse lookup by exact string match against the table's lowercase six-digit values, so
        /// "#FF0000" or "#f00" find no name and come back unchanged. Where several names share a
        /// value, the name returned is whichever one Hash.keys yields first.
        /// </summary>
        public static String colorToName(String color)
        {
	        if (CSSUtils.conversion == null) {
				initConversion ();
			}
	        Iterator<String> it = conversion.keys();
	        while (it.hasNext()) {
		        String key = it.next();
		        String val = conversion.get(key);
		        if (val.Equals(color)) {
			        return key;
		        }
	        }
	        return color;
        }
    }
}
