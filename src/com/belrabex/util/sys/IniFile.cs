/*
 * Parses INI-style text into a hash of trimmed key/value pairs, reading either from named storage
 * (falling back to a resource of the same name) or from a string. Blank and comment lines are
 * skipped, surrounding quotes are stripped and backslash escapes are expanded. propertiesToString
 * writes a hash back out with keys sorted by character code and escapes reapplied.
 */
using System;
using com.belrabex.std;
using com.belrabex.system;

namespace com.belrabex.util.sys
{
	public class IniFile
	{
		private string filename;
		private Hash<string> props;

		private IniFile()
		{
			props = new Hash<string>();
		}

		public static IniFile newIniFileFromFilename(string path)
		{
			IniFile i = new IniFile();
			i.filename = path;
			i.loadINI();
			return i;
		}

		public static IniFile newIniFileFromString(string inifile)
		{
			IniFile i = new IniFile();
			i.filename = "";
			i.loadProperties(inifile);
			return i;
		}

		/// <summary>
		/// Returns the properties loaded from the INI file.</summary>
		public Hash<string> getProperties()
		{
			return props;
		}

		private void loadINI()
		{
			Storage reader = Storage.newStorage(filename);
			// When no storage exists under the name, the same name is tried as a resource.
			if (!reader.exists())
			{
				reader = Storage.newResourceStorage(filename);
			}

			// Exceptions from reading or parsing are swallowed, so keys set before a failing line
			// remain in props.
			try
			{
				string file = reader.read();
				if (file != null)
				{
					loadProperties(file);
				}
			}
			catch (Exception)
			{
				// do nothing
			}
		}

		/// <exception cref="Error"/>
		private void loadPropertiesLine(string line, int count)
		{
			line = com.belrabex.std.StringTools.Trim(line);
			if (line.Length == 0) {}
			else if (com.belrabex.std.StringTools.StartsWith(line, ";") || 
				com.belrabex.std.StringTools.StartsWith(line, "#")) {}
			else
			{
				int p = line.IndexOf("=");
				if (p == -1)
				{
					throw new Error("Malformed INI file " + filename + " in line " + count + " no equal sign found.");
				}
				string key = line.Substring(0, p);
				key = com.belrabex.std.StringTools.Trim(key);
				string value = line.Substring(p + 1);
				value = com.belrabex.std.StringTools.Trim(value);
				if (com.belrabex.std.StringTools.StartsWith(value, "\"") && com.belrabex.std.StringTools.EndsWith(value, "\""))
				{
					value = value.Substring(1, value.Length - 2);
				}
				int i = 0;
				// Each backslash and the character after it become a newline, carriage return or
				// tab for n, r or t, and otherwise just that character. The scan then resumes
				// after it, so a, two backslashes, b becomes a, one backslash, b. A trailing lone
				// backslash is kept.
				while ((i = value.IndexOf("\\", i)) != -1)
				{
					if (value.Length <= i + 1)
					{
						break;
					}
					
					string c = value.Substring(i + 1, 1);
					if (c.Equals("n"))
					{
						c = "\n";
					}
					else if (c.Equals("r"))
					{
						c = "\r";
					}
					else if (c.Equals("t"))
					{
						c = "\t";
					}
					
					value = value.Substring(0, i) + c + value.Substring(i + 2);
					++i;
				}
				
				props.set(key, value);
			}
		}

		/// <exception cref="Exception"/>
		private void loadProperties(string file)
		{
			int i;
			int f = 0;
			int c = 1;
			string line;
			// Lines are numbered from 1 for error messages, and text after the last newline is
			// parsed too; a final newline adds no empty line.
			while ((i = file.IndexOf("\n", f)) != -1)
			{
				line = file.Substring(f, i - f);
				f = i + 1;
				loadPropertiesLine(line, c);
				++c;
			}
			
			if (f < file.Length)
			{
				line = file.Substring(f);
				loadPropertiesLine(line, c);
			}
		}

		public static string propertiesToString(Hash<string> h)
		{
			StringBuf buf = new StringBuf();
			Iterator<string> iter = h.keys();
			Array<string> keys = new Array<string>();
			while (iter.hasNext())
			{
				keys.push(iter.next());
			}
			
			// Exchange sort using compareStrings; for example, the keys b, a, B end up as B, a, b
			// because uppercase letters have lower codes.
			int n = keys.Length;
			for (int i = 0; i < n; ++i)
			{
				for (int j = i + 1; j < n; ++j)
				{
					string k1 = keys[i];
					string k2 = keys[j];
					if (compareStrings(k1, k2) > 0)
					{
						keys[i] = k2;
						keys[j] = k1;
					}
				}
			}
			
			for (int i = 0; i < n; ++i)
			{
				string k = keys[i];
				buf.add(k);
				buf.add("=");
				string v = h.get(k);
				// escape
				v = v.Replace("\\", "\\\\");
				v = v.Replace("\n", "\\n");
				v = v.Replace("\r", "\\r");
				v = v.Replace("\t", "\\t");
				buf.add(v);
				buf.add("\n");
			}

			return buf.ToString();
		}

		/// <summary>
		/// Ordinal comparison on UTF-16 code units: the first differing unit decides, otherwise the
		/// shorter string sorts first, so ab against abc returns -1.
		/// </summary>
		private static int compareStrings(string a, string b)
		{
			int i;
			int lengtha = a.Length;
			int lengthb = b.Length;
			int n = (lengtha) > (lengthb) ? lengthb : lengtha;
			
			for (i = 0; i < n; ++i)
			{
				int d = a[i] - b[i];
				if (d != 0)
					return d;
			}

			return a.Length - b.Length;
		}
	}
}
