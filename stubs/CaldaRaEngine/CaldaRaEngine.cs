// Stand-in for the CaldaRa recognizer programs (caldara_math.exe, caldara_text.exe, caldara_unicode.exe),
// an engine that is not part of this code base. It recognizes nothing. Deployed under those three names,
// it speaks CaldaRa's line protocol: per stdin line one JSON object of parameters, per answer one stdout line.
// A well-formed strokes array in "input" ([[[x,y],...],...]) gets status "ok", the type's result field empty
// and the counts read; with "input-type" "image/png;base64", a base64 PNG in "input" gets status "ok", the type's
// result field empty and the width and height of its header; anything else gets status "error", errors ["Wrong input"].
using System;
using System.IO;
using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace com.belrabex.caldaraengine
{
	public static class CaldaRaEngine
	{
		public static void Main(string[] args)
		{
			string name = Path.GetFileNameWithoutExtension(typeof(CaldaRaEngine).Assembly.Location);
			string field = "\"mathml\":\"<math></math>\"";
			if (name.EndsWith("_text"))
				field = "\"text\":\"\"";
			else if (name.EndsWith("_unicode"))
				field = "\"unicodes\":[]";
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				Console.WriteLine(answer(line, field));
				Console.Out.Flush();
			}
		}

		private static string answer(string line, string field)
		{
			try
			{
				JavaScriptSerializer json = new JavaScriptSerializer();
				Dictionary<string, object> parameters = (Dictionary<string, object>)json.DeserializeObject(line);
				if (parameters.ContainsKey("input-type") && (string)parameters["input-type"] == "image/png;base64")
				{
					// The PNG signature, then the IHDR chunk (length 13) with width and height, big-endian, at bytes 16 and 20
					byte[] png = Convert.FromBase64String((string)parameters["input"]);
					if (BitConverter.ToString(png, 0, 16) != "89-50-4E-47-0D-0A-1A-0A-00-00-00-0D-49-48-44-52")
						throw new FormatException();
					return "{\"status\":\"ok\",\"result\":{" + field + ",\"width\":" + (png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19]) + ",\"height\":" + (png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23]) + "}}";
				}
				object[] strokes = (object[])json.DeserializeObject((string)parameters["input"]);
				int points = 0;
				foreach (object stroke in strokes)
					foreach (object point in (object[])stroke)
					{
						object[] xy = (object[])point;
						if (xy.Length < 2 || Array.Exists(xy, v => !(v is int || v is long || v is decimal || v is double)))
							throw new FormatException();
						points++;
					}
				return "{\"status\":\"ok\",\"result\":{" + field + ",\"strokes\":" + strokes.Length + ",\"points\":" + points + "}}";
			} catch (Exception)
			{
				return "{\"status\":\"error\",\"errors\":[\"Wrong input\"]}";
			}
		}
	}
}
