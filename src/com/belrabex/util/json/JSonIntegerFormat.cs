/*
 * Wraps an int with a format code so that JSon writes it as "0x" plus hex digits when the code is
 * HEXADECIMAL (0), and in decimal for any other code.
 */
using com.belrabex.std;

namespace com.belrabex.util.json
{
public class JSonIntegerFormat
{
    public static readonly int HEXADECIMAL = 0;
    int n;
    int format;
    public JSonIntegerFormat(int n, int format)
    {
        this.n = n;
        this.format = format;
    }
    public override string ToString()
    {
        if (format == HEXADECIMAL) {
            return "0x" + StringTools.hex(n, 0);
        }
        return "" + n;
    }
}
}
