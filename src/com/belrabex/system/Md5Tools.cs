using System;
using System.Security.Cryptography;
using com.belrabex.std;

namespace com.belrabex.system
{
	public class Md5Tools
	{

		/**
		* Encodes a string.
		* 
		* @param content
		* 	The string.
		* 
		* @return The encoded string.
		* 
		* @exception Exception
		* 	If an error ocurred while encoding.
		*/
		public static string encodeString(string content)
		{
			return Md5.encode(content);
		}
		
		/**
		 * Encodes a byte array.
		 * @param bytes The byte array.
		 * @return The encoded string.
		 */
		public static string encodeBytes(Bytes bytes)
		{	
			// Null bytes throws here, before hashing starts.
			byte[] content = bytes.getData();
			try
			{
				MD5CryptoServiceProvider md5Provider = new MD5CryptoServiceProvider();
				byte[] hash = md5Provider.ComputeHash(content);
				string c = "";
				foreach(byte b in hash)
				{
					// Bytes under 16 format as a single hex digit. The leading zero keeps two
					// characters per byte, so 10 gives "0a" and the result is always 32
					// characters.
					if (b < 16)
						c += "0" + b.ToString("x");
					else
						c += b.ToString("x");
				}
				return c;
			}
			catch
			{
				throw; 
			}
		}
	}
}
