namespace com.belrabex.std
{
	/// <summary>
	/// Haxe Md5.
	/// </summary>
	public class Md5
	{
		/** Lower-case hexadecimal MD5 of the UTF-8 bytes of s. */
		public static string encode(string s)
		{
			// The hash is taken over bytes, so the encoding of s decides the result.
			return com.belrabex.system.Md5Tools.encodeBytes(Bytes.ofString(s));
		}
	}
}
