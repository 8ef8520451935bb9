/*
 * Parses and produces JSON-like text over the library's Hash and Array containers. StringParser
 * keeps the read cursor: str and its length n, the position i of the next unread character, and
 * the current code point c, which becomes -1 at the end. Decoding is recursive descent from
 * decodeAnything: each decoder starts with c on its first character and returns with c on the
 * first character after its value. Encoding dispatches on each value's runtime type in encodeImpl
 * and appends to a StringBuf, indenting nested containers only after setAddNewLines(true). The
 * static encode and decode create a fresh instance on each call, so cursor and depth state are not
 * shared between calls.
 */
using System;
using com.belrabex.std;
using com.belrabex.system;
using com.belrabex.common;
using com.belrabex.util.xml;

namespace com.belrabex.util.json
{
public class StringParser
{
    /// <summary>
    /// Offset in str of the next code point to read; it runs one code point ahead of c.
    /// </summary>
    public int i;
    public int n;
    /// <summary>
    /// Current code point, or -1 once nextSafeToken reads past the end; it starts as 0, which lets
    /// the first nextToken in init pass its end check.
    /// </summary>
    public int c;
    public string str;

    /// <summary>
    /// Resets the cursor and loads the first code point into c, so decoders can inspect c
    /// immediately.
    /// </summary>
    public void init(string str)
    {
        this.str = str;
        i = 0; n = str.Length; nextToken();
    }
    /// <summary>
    /// Reading again after c is already -1 throws "End of string", so a decoder that keeps
    /// consuming past the input fails here instead of looping. For "ab", init leaves c on 'a', the
    /// next two calls give 'b' and then -1, and a third call throws.
    /// </summary>
    public void nextToken()
    {
        if (c == -1) throw new Error("End of string");
        nextSafeToken();
    }
    public void nextSafeToken()
    {
        if (i < n) {
            // i advances by the length of the string Utf8.uchr returns for c rather than by one,
            // which keeps i aligned with the text actually consumed.
            c = Utf8.charCodeAt(str.Substring(i), 0);
            i += Utf8.uchr(c).Length;
        }
        else c = -1;
    }
    public void skipBlanks()
    {
        while (i < n && isBlank(c)) {
            nextToken();
        }
    }
    /// <summary>
    /// Blanks are space, line feed, carriage return, tab and the no-break space 160.
    /// </summary>
    public static bool isBlank(int c)
    {
        return (c == 32 ||
                c == 10 ||
                c == 13 ||
                c == 9 ||
                c == 160);
    }
    /// <summary>
    /// Shows up to 20 characters on either side of i for error messages, clamped to the string
    /// bounds; with i = 5 and n = 100 it prints characters 0 to 4, the marker, then characters 5 to
    /// 24. Because i is already past c, the marker sits just after the character that caused the
    /// error.
    /// </summary>
    public string getPositionRepresentation()
    {
        int position = WInteger.min(i, n);
        int minp = WInteger.max(0, i - 20);
        int maxp = WInteger.min(n, i + 20);
        return "..." + str.Substring(minp, position - minp) + " >>> . <<<" +
            str.Substring(position, maxp - position);
    }
    /// <summary>
    /// Accepts decimal digits plus a to f in either case; decodeNumber consults it only after it
    /// has seen an 'x'.
    /// </summary>
    public bool isHexDigit(int c)
    {
        return (c >= 48 && c <= 58) || (c >= 97 && c <= 'f') || (c >= 65 && c <= 'F');
    }
}
public class JSon : StringParser
{
    // encode
    public static string encode(object o)
    {
        var ja = new JSon();
        return ja.encodeObject(o);
    }
    bool __addNewLines = false;
    int __depth = 0;
    int __lastDepth = 0;
    /// <summary>
    /// Resets __depth so each call starts at indentation level zero even when the instance is
    /// reused.
    /// </summary>
    public string encodeObject(object o)
    {
        var sb = new StringBuf();
        __depth = 0;
        encodeImpl(sb, o);
        return sb.ToString();
    }
    void encodeImpl(StringBuf sb, object o)
    {
        // The order of tests matters. Hash and Array are tested first, and an int[] is copied into
        // an Array<object> of boxed ints. Booleans must be StdBoolean and floating values must be
        // double, so a plain bool, a float or any other type reaches the error.
        if (o == null)
            sb.add("null");
        else if (TypeTools.isHash<object>(o))
            encodeHash(sb, (Hash<object>)o);
        else if (TypeTools.isArray<object>(o))
            encodeArray(sb, (Array<object>)o);
        else if (o is int[])
            encodeArrayInt(sb, (int[])o);
        else if (o is string)
            encodeString(sb, (string)o);
        else if (o is int)
            encodeInteger(sb, (int)o);
        else if (o is long)
            encodeLong(sb, (long)o);
        else if (o is JSonIntegerFormat)
            encodeIntegerFormat(sb, (JSonIntegerFormat)o);
        else if (o is StdBoolean)
            encodeBoolean(sb, (StdBoolean)o);
        else if (o is double)
            encodeFloat(sb, (double)o);
        else
            throw new  Error("Impossible to convert to json object of type " + com.belrabex.std.Type.getClass(o));
    }
    void encodeHash(StringBuf sb, Hash<object> h)
    {
        // Newlines are written only when enabled and getDepth reports more than 2, which for an
        // ordinary hash means it has at least one entry. ld keeps the indentation of the line this
        // hash opened on, so the closing brace returns to that level while entries are indented
        // one level deeper.
        bool addNewLinesLocal = __addNewLines && getDepth(h) > 2;
        __depth++;
        int ld = __lastDepth;
        sb.add("{");
        if (addNewLinesLocal) newLine(__depth, sb);
        // Keys are written in the order the Hash iterator yields them.
        Iterator<string> keys = h.keys();
        bool firstIteration = true;
        while (keys.hasNext()) {
            if (firstIteration) {
                firstIteration = false;
            } else {
                sb.add(",");
                if (addNewLinesLocal) newLine(__depth, sb);
            }
            var k = keys.next();
            encodeString(sb, k);
            sb.add(":");
            encodeImpl(sb, h.get(k));
        }
        if (addNewLinesLocal) newLine(ld, sb);
        sb.add("}");
        __depth--;
    }
    void encodeArray(StringBuf sb, Array<object> v)
    {
        // An array of scalars has depth 1 + 1 = 2 and stays on one line, while [[1]] has depth 3
        // and is broken across lines.
        bool addNewLinesLocal = __addNewLines && getDepth(v) > 2;
        __depth++;
        int ld = __lastDepth;
        sb.add("[");
        if (addNewLinesLocal) newLine(__depth, sb);
        for (int i = 0; i < v.Length; i++) {
            object o = v[i];
            if (i > 0) {
                sb.add(",");
                if (addNewLinesLocal) newLine(__depth, sb);
            }
            encodeImpl(sb, o);
        }
        if (addNewLinesLocal) newLine(ld, sb);
        sb.add("]");
        __depth--;
    }
    void encodeArrayInt(StringBuf sb, int[] v)
    {
         var values = new Array<object>();
            int n = 0;
            while (n < v.Length)
            {
                values.push(v[n]);
                n++;
            }
            encodeArray(sb, values);
    }
    void encodeString(StringBuf sb, string s)
    {
        s = s.Replace("\\", "\\\\");
        s = s.Replace("\"", "\\\"");
        s = s.Replace("\r", "\\r");
        s = s.Replace("\n", "\\n");
        s = s.Replace("\t", "\\t");
        s = System.Text.RegularExpressions.Regex.Replace(s, "[\\u0000-\\u001f]", m => "\\u" + ((int)m.Value[0]).ToString("x4"));
        sb.add("\"");
        sb.add(s);
        sb.add("\"");
    }
    void encodeInteger(StringBuf sb, int i)
    {
        sb.add("" + i);
    }
    void encodeBoolean(StringBuf sb, StdBoolean b)
    {
        sb.add(b.booleanValue() ? "true" : "false");
    }
    void encodeFloat(StringBuf sb, double d)
    {
        sb.add(TypeTools.floatToString(d));
    }
    void encodeLong(StringBuf sb, long i)
    {
        sb.add("" + i);
    }
    /// <summary>
    /// ToString may produce text such as 0x1f, which decodeNumber reads back through its
    /// hexadecimal branch.
    /// </summary>
    void encodeIntegerFormat(StringBuf sb, JSonIntegerFormat i)
    {
        sb.add(i.ToString());
    }
    // decode
    public static object decode(string str)
    {
        var reader = new JSon();
        return reader.decodeJSON(str);
    }
    object decodeJSON(string str)
    {
        init(str);
        return decodeAnything();
    }
    /// <summary>
    /// Leading blanks are skipped before dispatching on c: '{' goes to decodeHash, '[' to
    /// decodeArray, either quote kind to decodeString, a minus sign or digit to decodeNumber, and
    /// t, f or n to decodeBooleanOrNull. decodeJSON returns as soon as this first value ends, so
    /// any text after it is ignored.
    /// </summary>
    object decodeAnything()
    {
        skipBlanks();
        if (c == 123)
            return decodeHash();
        if (c == 91)
            return decodeArray();
        if (c == 34)
            return decodeString();
        if (c == '\'')
            return decodeString();
        if (c == '-' || (c >= '0' && c <= 58))
            return decodeNumber();
        if (c == 't' || c == 'f' || c == 'n')
            return decodeBooleanOrNull();
        throw new Error("Unrecognized char " + c );
    }
    /// <summary>
    /// Collects the whole run of letters before matching, so "truex" fails as an unknown keyword
    /// instead of yielding true. A match returns the shared StdBoolean.TRUE or FALSE instance, or
    /// null.
    /// </summary>
    object decodeBooleanOrNull()
    {
        var sb = new StringBuf();
        while (WCharacterBase.isLetter(c))
        {
            sb.addChar(c);
            nextToken();
        }
        string s = sb.ToString();
        if (s.Equals("true"))
        {
            return StdBoolean.TRUE;
        }
        else if (s.Equals("false"))
        {
            return StdBoolean.FALSE;
        }
        else if (s.Equals("null"))
        {
            return null;
        }
        else
        {
            throw new Error("Unrecognized keyword \"" + s + "\".");
        }
    }
    string decodeString()
    {
        var sb = new StringBuf();
        // The opening character is kept in endm, so a string closes only on the same quote it
        // opened with, and the other quote kind is ordinary text inside it. An unterminated string
        // fails with "End of string" once nextToken is called past the end.
        int endm = c;
        nextToken();
        while (c != endm)
        {
            if (c == '\\')
            {
                nextToken();
                if (c == 'n')
                {
                    sb.add("\n");
                }
                else if (c == 'r')
                {
                    sb.add("\r");
                }
                else if (c == '"')
                {
                    sb.add("\"");
                }
                else if (c == '\'')
                {
                    sb.add("'");
                }
                else if (c == 't')
                {
                    sb.add("\t");
                }
                else if (c == '\\')
                {
                    sb.add("\\");
                }
                else if (c == '/')
                {
                    sb.add("/");
                }
                else if (c == 'b')
                {
                    sb.add("\b");
                }
                else if (c == 'f')
                {
                    sb.add("\f");
                }
                else if (c == 'u')
                {
                    nextToken();
                    string hex = Utf8.uchr(c);
                    nextToken();
                    hex = hex + Utf8.uchr(c);
                    nextToken();
                    hex = hex + Utf8.uchr(c);
                    nextToken();
                    hex = hex + Utf8.uchr(c);
                    int code = Std.parseInt("0x" + hex);
                    sb.add(Std.fromCharCode(code));
                } else {
                    throw new Error("Unknown scape sequence '\\" + Utf8.uchr(c) + "'");                    
                }
            }
            else
            {
                sb.add(Std.fromCharCode(c));
            }
            nextToken();
        }
        // Steps past the closing quote so the caller sees the next character.
        nextToken();
        return sb.ToString();
    }
    object decodeNumber()
    {
        // The first character is always taken, then digits continue the run. An 'x' switches to
        // hexadecimal mode, which also accepts hex letters. Outside hex mode, '.', 'E' or 'e'
        // switch to float mode, which then also accepts signs for the exponent. For "1e-3", '1' is
        // taken, c = 'e' sets float mode, and 'e', '-' and '3' are then collected and parsed with
        // Std.parseFloat.
        var sb = new StringBuf();
        bool hexa = false;
        bool isfloat = false;
        do
        {
            sb.add(Std.fromCharCode(c));
            nextToken();
            if (c == 'x')
            { //hexa
                hexa = true;
                sb.add(Std.fromCharCode(c));
                nextToken();
            }
            if (!hexa && (c == '.' || c == 'E' || c == 'e'))
            {
                isfloat = true;
            }
        }   while (((c >= '0' && c <= 58) || (hexa && isHexDigit(c)) ||
                (isfloat && (c == '.' || c == 'E' || c == 'e' || c == '-' || c == '+'))));
        if (isfloat) {
            return Std.parseFloat(sb.ToString());
        } else {
            long l;
            // Decimal integers that fit in an int come back as int and larger ones as long, so
            // "42" gives int 42 and "3000000000" gives long 3000000000; hexadecimal text always
            // goes to Std.parseInt.
            if (!hexa && long.TryParse(sb.ToString(), System.Globalization.NumberStyles.AllowLeadingSign, System.Globalization.CultureInfo.InvariantCulture, out l) && (l < int.MinValue || l > int.MaxValue))
                return l;
            return Std.parseInt(sb.ToString());
        }
    }
    Hash<object> decodeHash()
    {
        // Keys are read by decodeString, so each key is expected to start at a quote. After a
        // comma only the closing-brace test ends the loop, so a trailing comma as in {"a":1,} is
        // accepted.
        var h = new Hash<object>();
        nextToken();
        skipBlanks();
        // An empty object is handled before the loop so that decodeString is never called on the
        // closing brace.
        if (c == '}')
        {
            nextToken();
            return h;
        }
        while (c != '}')
        {
            string attr = decodeString();
            skipBlanks();
            if (c != ':')
                throw new Error("Expected ':'.");
            nextToken();
            skipBlanks();
            object value = decodeAnything();
            h.set(attr, value);
            skipBlanks();
            if (c == ',')
            {
                nextToken();
                skipBlanks();
            }
            else if (c != '}')
            {
                throw new Error("Expected ',' or '}'. " + getPositionRepresentation());
            }
        }
        nextToken();
        return h;
    }
    Array<object> decodeArray()
    {
        // Follows the same shape as decodeHash: empty arrays return early, elements are separated
        // by commas, and a trailing comma before ']' is accepted.
        var a = new Array<object>();
        nextToken();
        skipBlanks();
        if (c == ']')
        {
            nextToken();
            return a;
        }
        while (c != ']')
        {
            object value = decodeAnything();
            a.push(value);
            skipBlanks();
            if (c == ',')
            {
                nextToken();
                skipBlanks();
            }
            else if (c != ']')
            {
                throw new Error("Expected ',' or ']'.");
            }
        }
        nextToken();
        return a;
    }
    // utils
    public static int getDepth(object o)
    {
        // Counts nesting for the newline decision: a scalar is 1, an array adds 1 to its deepest
        // element, and a hash adds 2 to its deepest value, with empty containers using 0 as that
        // maximum. A hash holding _left_ or _right_ is measured only through those entries and
        // gets no +2, so {"_left_":1} scores 1. For example, 7 gives 1, [7] gives 2 and {"a":7}
        // gives 3.
        if (TypeTools.isHash<object>(o))
        {
            Hash<object> h = (Hash<object>)o;
            int max = 0;
            if (h.exists("_left_") || h.exists("_right_"))
            {
                if (h.exists("_left_"))
                {
                    max = WInteger.max(getDepth(h.get("_left_")), max);
                }
                if (h.exists("_right_"))
                {
                    max = WInteger.max(getDepth(h.get("_right_")), max);
                }
                return max;
            }
            else
            {
                Iterator<string> keys = h.keys();
                while (keys.hasNext())
                {
                    var key = keys.next();
                    max = WInteger.max(getDepth(h.get(key)), max);
                }
                return max + 2;
            }
        }
        else if (TypeTools.isArray<object>(o))
        {
            Array<object> a = (Array<object>)o;
            int max = 0;
            for (int i = 0; i < a.Length; i++)
            {
                max = WInteger.max(getDepth(a[i]), max);
            }
            return max + 1;
        }
        else
        {
            return 1;
        }
    }
    /// <summary>
    /// Must be called before encodeObject for the setting to take effect; the static encode always
    /// runs with it off.
    /// </summary>
    public void setAddNewLines(bool addNewLines)
    {
        this.__addNewLines = addNewLines;
    }


    /// <summary>
    /// Writes CRLF and two spaces per level, then records the level in __lastDepth, which the next
    /// container to open keeps as its closing indentation. The parameter hides the field of the
    /// same name.
    /// </summary>
    void newLine(int __depth, StringBuf sb)
    {
        sb.add("\r\n");
        for (int i = 0; i < __depth; i++)
            sb.add("  ");
        __lastDepth = __depth;
    }
    public static string getString(object o)
    {
        return (string) o;
    }
    /// <summary>
    /// Widens int and long to double; every other input, including null and strings, gives 0.0.
    /// </summary>
    public static double getFloat(object n)
    {
        if (n is double)
        {
            return (double)n;
        } else if (n is int) {
            return (int) n;
        } else if (n is long) {
            return (long) n;
        }
        return 0.0;
    }
    /// <summary>
    /// Doubles are rounded with Math.Round, which rounds halves to the even neighbour, so 2.5 gives
    /// 2 and 3.5 gives 4; long values and every other type give 0.
    /// </summary>
    public static int getInt(object n)
    {
        if (n is double)
        {
            return (int)Math.Round((double)n);
        } else if (n is int)
        {
            return (int)n;
        }
        return 0;
    }
    /// <summary>
    /// Throws on a value that is not a StdBoolean, and a null value throws when booleanValue is
    /// called.
    /// </summary>
    public static bool getBoolean(object b)
    {
        return ((StdBoolean)b).booleanValue();
    }
    public static Array<object> getArray(object a)
    {
        return (Array<object>)a;
    }
    public static Hash<object> getHash(object a)
    {
        return (Hash<object>)a;
    }
    // Compare two JSon objects
    public static bool compare(object a, object b, double eps)
    {
        // Compares recursively, and number types must match, so int 5 against long 5 or double 5.0
        // is false. Only doubles use eps, and the bounds are inclusive: 1.0 against 1.05 with eps
        // 0.1 is true.
        if (TypeTools.isHash<object>(a))
        {
            if (!TypeTools.isHash<object>(b))
                return false;
            Hash<object> hasha = (Hash<object>)a;
            Hash<object> hashb = (Hash<object>)b;
            Iterator<string> keysa = hasha.keys();
            Iterator<string> keysb = hashb.keys();
            // Key order does not matter because each key of a is looked up in b; keysb is advanced
            // in step only to check that both hashes have the same number of keys.
            while (keysa.hasNext())
            {
                if (!keysb.hasNext()) {
                    return false;
                }
                keysb.next();
                var ka = keysa.next();
                if (!hashb.exists(ka) || !compare(hasha.get(ka), hashb.get(ka), eps))
                {
                    return false;
                }
            }
            if (keysb.hasNext())
            {
                return false;
            }
            return true;
        }
        else if (TypeTools.isArray<object>(a))
        {
            if (!TypeTools.isArray<object>(b))
                return false;
            Array<object> aa = (Array<object>)a;
            Array<object> ab = (Array<object>)b;
            if (aa.Length != ab.Length)
                return false;
            for (int i = 0; i < aa.Length; i++)
            {
                if (!compare(aa[i], ab[i], eps))
                {
                    return false;
                }
            }
            return true;
        }
        else if (Std.@is(a,typeof (string) ))
        {
            if (!Std.@is(b, typeof (string)))
                return false;
            return a.Equals(b);
        }
        else if (Std.@is(a, typeof (int)))
        {
            if (!Std.@is(b, typeof (int)))
                return false;
            return a.Equals(b);
        }
        else if (Std.@is(a, typeof (long)))
        {
            if (!Std.@is(b, typeof (long)))
                return false;
            return a.Equals(b);
        }
        else if (Std.@is(a, typeof (JSonIntegerFormat)))
        {
            if (!Std.@is(b, typeof (JSonIntegerFormat)))
                return false;
            // Format wrappers match when their rendered text matches, so the same number written
            // in hex and in decimal compares unequal.
            JSonIntegerFormat jiba = (JSonIntegerFormat) a;
            JSonIntegerFormat jibb = (JSonIntegerFormat) b;
            return jiba.ToString().Equals(jibb.ToString());
        }
        else if (Std.@is(a, typeof (StdBoolean)))
        {
            if (!Std.@is(b, typeof (StdBoolean)))
                return false;
            return a.Equals(b);
        }
        else if (a is double)
        {
            if (!(b is double))
                return false;
            double x1 = getFloat(a);
            double x2 = getFloat(b);
            return (x1 >= x2 - eps) && (x1 <= x2 + eps);
        }
        else if (a == null)
        {
            return b == null;
        }
        return true;
    }
}
}
