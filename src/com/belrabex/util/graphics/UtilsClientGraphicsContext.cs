/*
 * Static helpers for rendering output. They format a color as "#rrggbb" hex or as three 0-to-1
 * fractions, trim formatted numbers, substitute font names, test whether a character code is
 * visible, size an italic slant, remap letter codes to a symbol font and return a fixed list of
 * custom font family names. The methods hold no state. getRGBCurrentColor builds on getHTMLColor
 * and floatToString, and the two font-name methods accept the same three names.
 */
using System;

using com.belrabex.std;
using com.belrabex.system;

namespace com.belrabex.util.graphics
{
public class UtilsClientGraphicsContext
{
    public static readonly string TYPE_SOLID = "solid";
    public static readonly string TYPE_DOTTED = "dotted";
    public static readonly string TYPE_DASHED = "dashed";

    /// <summary>
    /// This is the size that the glyph images will have if they are drawn with size 1.
    /// </summary>
    public static readonly int BASE_FONT_SIZE = 1000;

    /// <summary>
    /// New line character for svg codec
    /// </summary>
    public static readonly string NEW_LINE = "\r\n";

    /// <summary>
    /// Only the low 24 bits are used: each of the three bytes is masked, shifted down and written
    /// as a hex pair of width 2, most significant first, so any higher byte is dropped; for example
    /// 0x102030 gives "#102030".
    /// </summary>
    public static string getHTMLColor(int color)
    {
        string ss = "#";
        ss += StringTools.hex((color >> 16) & 0xff, 2);
        ss += StringTools.hex((color >> 8) & 0xff, 2);
        ss += StringTools.hex(color & 0xff, 2);

        return ss;
    }

    /// <summary>
    /// Matching is exact and case-sensitive, so a name that differs only in letter case returns
    /// false, and a null name throws when Equals is called on it.
    /// </summary>
    public static bool isFontMetricCompatible(string fontName)
    {
        return (fontName.Equals("Arial") || fontName.Equals("Times New Roman") || fontName.Equals("Courier New"));
    }

    /// <summary>
    /// Returns the substitute paired with each of the three names that isFontMetricCompatible
    /// accepts, and the input unchanged for every other name, so any name can be passed through it.
    /// </summary>
    public static string getCompatibleMetricsSystemFont(string fontName)
    {
        if (fontName.Equals("Arial"))
        { return "Arimo"; }
        else if (fontName.Equals("Times New Roman"))
        { return "Tinos"; }
        else if (fontName.Equals("Courier New"))
        { return "Cousine"; }
        else return fontName;
    }


    /// <summary>
    /// Goes through getHTMLColor and parses each two-character hex pair back, so the channels come
    /// out in red, green, blue order. Each is divided by 255 and the three are joined by single
    /// spaces; for 0xFF0000 the red channel becomes 1.0 and the others 0.0 before floatToString
    /// formats them.
    /// </summary>
    public static string getRGBCurrentColor(int color)
    {
        string ss = getHTMLColor(color);
        string ret = "";
        ret = ret + floatToString(Std.parseInt("0x" + ss.Substring(1, 2)) / 255.0);
        ret = ret + " " + floatToString(Std.parseInt("0x" + ss.Substring(3, 2)) / 255.0);
        ret = ret + " " + floatToString(Std.parseInt("0x" + ss.Substring(5, 2)) / 255.0);
        return ret;
    }

    /// <summary>
    /// Only removes a dot that is the last character, so formatter text such as "2." becomes "2"
    /// while "2.5" is left alone.
    /// </summary>
    public static string floatToString(double value)
    {
        string f = TypeTools.floatToString(value);
        if (f.IndexOf(".") == f.Length - 1) {
            f = f.Substring(0, f.Length - 1);
        }
        return f;
    }

    /// <summary>
    /// The parenthesised pair of ranges is tested first, then the exclusion of 173 applies to the
    /// result; for example 65 and 200 return true, while 32, 127 and 160 return false.
    /// </summary>
    public static bool isVisibleCharacter(int characterCode)
    {
        return (characterCode > 32 && characterCode < 127 || characterCode > 160) && //From 32 to 127 are displayable characters
               characterCode != 173; //soft hyphen
    }

    /// <summary>
    /// Italic angle for the css: 3 up to font size 16, above it proportional to the font size (factor 0.175), rounded up.
    /// </summary>
    /// <param name="fontSize"> Fontsize to check</param>
    /// <returns>italic angle in px</returns>
    public static int calcItalicAngle(int fontSize)
    {
        // Worked values: 16 gives 3, 17 gives 2.975 rounded up to 3, 20 gives 3.5 rounded up to 4,
        // and 40 gives 7.
        return (fontSize > 16) ? (int)Math.Ceiling(fontSize * 0.175) : 3;
    }

    /// <summary>
    /// Returns the character code for a greek letter in the symbol font.
    /// </summary>
    /// <param name="characterCode"> character code of the letter in unicode by now</param>
    /// <returns> character code of the corresponding symbol character</returns>
    public static int convertGreekCharacterCodeToSymbolFont(int characterCode)
    {
        // The checks run in order and the first matching code returns its fixed target. Any code
        // not listed falls through to the final subtraction of 848, so 1000 becomes 152 and a code
        // below 848 becomes negative.
        if (characterCode == 945)
        { return 97; }
        if (characterCode == 946)
        { return 98; }
        if (characterCode == 967)
        { return 99; }
        if (characterCode == 948)
        { return 100; }
        if (characterCode == 949)
        { return 101; }
        if (characterCode == 951)
        { return 104; }
        if (characterCode == 947)
        { return 103; }
        if (characterCode == 953)
        { return 105; }
        if (characterCode == 954)
        { return 107; }
        if (characterCode == 955)
        { return 108; }
        if (characterCode == 956)
        { return 109; }
        if (characterCode == 957)
        { return 110; }
        if (characterCode == 969)
        { return 119; }
        if (characterCode == 959)
        { return 111; }
        if (characterCode == 981)
        { return 102; }
        if (characterCode == 966)
        { return 106; }
        if (characterCode == 960)
        { return 112; }
        if (characterCode == 968)
        { return 121; }
        if (characterCode == 961)
        { return 114; }
        if (characterCode == 963)
        { return 115; }
        if (characterCode == 962)
        { return 86; }
        if (characterCode == 964)
        { return 116; }
        if (characterCode == 952)
        { return 113; }
        if (characterCode == 977)
        { return 74; }
        if (characterCode == 965)
        { return 117; }
        if (characterCode == 958)
        { return 120; }
        if (characterCode == 950)
        { return 122; }
        if (characterCode == 913)
        { return 65; }
        if (characterCode == 976)
        { return 66; }
        if (characterCode == 935)
        { return 67; }
        if (characterCode == 916)
        { return 68; }
        if (characterCode == 1013)
        { return 69; }
        if (characterCode == 919)
        { return 72; }
        if (characterCode == 8364)
        { return 160; }
        if (characterCode == 915)
        {  return 71; }
        if (characterCode == 921)
        { return 73; }
        if (characterCode == 922)
        { return 75; }
        if (characterCode == 923)
        { return 76; }
        if (characterCode == 924)
        { return 77; }
        if (characterCode == 925)
        { return 78; }
        if (characterCode == 937)
        { return 87; }
        if (characterCode == 927)
        { return 79; }
        if (characterCode == 934)
        { return 70; }
        if (characterCode == 960)
        { return 112; }
        if (characterCode == 982)
        { return 118; }
        if (characterCode == 936)
        { return 89; }
        if( characterCode == 929) 
        { return 82; }
        if( characterCode == 931)
        { return 83; }
        if( characterCode == 932)
        { return 84; }
        if( characterCode == 920)
        { return 81; }
        if( characterCode == 933)
        { return 85; }
        if( characterCode == 978)
        { return 161; }
        if( characterCode == 926)
        { return 88; }
        if( characterCode == 918){ 
            return 90; }

        return characterCode - 848;
    }

    /// <summary>
    /// Builds a new array on each call, so a caller that pushes or removes entries does not change
    /// what later calls return; the sixteen names keep the order they are pushed in.
    /// </summary>
    public static Array<string> getCustomFontsArray()
    {
        Array<string> availableFamilies = new Array<string>();
        availableFamilies.push("a");
        availableFamilies.push("horizontal");
        availableFamilies.push("script");
        availableFamilies.push("fraktur");
        availableFamilies.push("double-struck");
        availableFamilies.push("math1");
        availableFamilies.push("math1_rtl");
        availableFamilies.push("brack_sm");
        availableFamilies.push("brackets");
        availableFamilies.push("round_brackets1854");
        availableFamilies.push("round_brackets2254");
        availableFamilies.push("round_brackets2654");
        availableFamilies.push("round_brackets3054");
        availableFamilies.push("round_brackets3454");
        availableFamilies.push("stix");
        availableFamilies.push("stix_italic");

        return availableFamilies;
    }
}
}
