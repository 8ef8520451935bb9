/*
 * ASP.NET page that routes on the request's PathInfo. The four stroke endpoints and /png2mathml
 * pass request parameters to CaldaRaManager and write its JSON reply. /runtest recognizes three
 * built-in samples and reports the outcome as HTML, /tick and /license show license status, and
 * any other path returns a running banner. Every request first calls initLicense, which hands the
 * configured product key and this application's URL, built by getContextURL, to License.init. The
 * recognition endpoints answer 500 with the license description unless License reports a license
 * or either grace period. testService sets test_error, which Page_Load reads after writing the
 * page to choose the status code.
 */
using System;
using System.Web;
using System.Web.Configuration;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;
using System.Text;
using com.belrabex.system;
using com.belrabex.std;
using com.belrabex.util.services;
using com.belrabex.util.sys;
using com.belrabex.util;
using com.belrabex.util.xml;
using com.belrabex.util.json;

namespace com.belrabex.servlet
{
	public class CaldaRaService : System.Web.UI.Page
	{
		// Keys of the web.config app settings holding the product key
		private static string PARAMETER_NAME = "com.belrabex.hand.license.product.key";
		/// <summary>
		/// Read first; the other key is used only when this setting is absent.
		/// </summary>
		private static string PARAMETER_NAME2 = "com.belrabex.hand.license.product.key2";
		/// <summary>
		/// Written by testService and read by the /runtest branch, after the page body is written,
		/// to decide on status 500.
		/// </summary>
		private bool test_error;

		protected void Page_Load(object sender, EventArgs e)
		{
			// Runs for every path, including /license, /tick and the default banner.
			initLicense();
			// /recognize and /strokes2mathml both keep the default "math" type.
			if (Request.PathInfo == "/recognize" || Request.PathInfo == "/strokes2mathml" || Request.PathInfo == "/strokes2text" || Request.PathInfo == "/strokes2unicode")
			{
				// A request passes if any one of the three license states holds.
				if (!License.isLicensed() && !License.isGracePeriod1() && !License.isGracePeriod2())
				{
					Response.StatusCode = 500;
					Response.Write(License.getDescription());
					return;
				}

				string recType = "math";
				if (Request.PathInfo == "/strokes2text")
					recType = "text";
				else if (Request.PathInfo == "/strokes2unicode")
					recType = "unicode";
				// generating the input for the hand recognition servlet
				Hash<string> parameters = new Hash<string>();
				// Each name is read through Request[...], which searches the query string, form,
				// cookies and server variables. Names that are absent are stored as null, so a
				// missing "input" makes processRequest throw.
				var args = new string[] { "input", "s", "outinkml", "symbols", "structure", "grammar", "canvas" };
				for (int i = 0; i < args.Length; i++)
					parameters.set(args[i], Request[args[i]]);

				// Only the call that first builds the pool uses the physical path; its bin folder
				// holds the executables.
				string output = CaldaRaManager.getInstance(Request.PhysicalApplicationPath).processRequest(parameters, recType);
				// The reply is parsed only to choose the status: an "error" status gives 500, and
				// the body is written unchanged in every case.
				object json = JSon.decode(output);
				Hash<object> jsonHash = JSon.getHash(json);
				string status = JSon.getString(jsonHash.get("status"));
				if (status.CompareTo("error") == 0)
					Response.StatusCode = 500;
				Response.ContentType = "text/plain";
				Response.ContentEncoding = UTF8Encoding.UTF8;
				Response.Write(output);
			}
			else if (Request.PathInfo == "/runtest")

			{
				// Status is set after the body because test_error is known only once testService
				// has returned.
				Response.ContentType = "text/html";
				Response.ContentEncoding = UTF8Encoding.UTF8;
				Response.Write("<html><head><title>MathType SDK Hand - Server components</title></head>");
				Response.Write("<body>MathType SDK Hand services test.");
				Response.Write(testService());
				Response.Write("</body></html>");
				if (test_error)
				{
					Response.StatusCode = 500;
				}
			}
			else if (Request.PathInfo == "/tick")
			{
				string html = getHTML();
				Response.ContentType = "text/html";
				Response.ContentEncoding = UTF8Encoding.UTF8;
				Response.Write(html);
			}
			else if (Request.PathInfo == "/license")
			{
				Response.ContentType = "text/html";
				// Red is used whenever no full license exists, even during a grace period.
				if (!License.isLicensed())
				{
					Response.Write("<span style='color:red'>");
				}
				else
				{
					Response.Write("<span style='color:blue'>");
				}
				Response.Write(License.getDescription());
				if (!License.isLicensed())
				{
					Response.Write("</span>");
				}
				else
				{
					Response.Write("</span>");
				}
			}
			else if (Request.PathInfo == "/png2mathml")
			{
				// Same license gate as the stroke endpoints.
				if (!License.isLicensed() && !License.isGracePeriod1() && !License.isGracePeriod2())
				{
					Response.StatusCode = 500;
					Response.Write(License.getDescription());
					return;
				}
				
				// Reading the png file previously uploaded
				HttpPostedFile file = Request.Files.Get("png");
				// Without a "png" upload the request fails with an exception instead of a JSON
				// error.
				if (file == null)
				{
					throw new Exception("Mandatory parameter \"png\" missing.");
				}
				BinaryReader binReader = new BinaryReader(file.InputStream);
				// Reads exactly ContentLength bytes from the uploaded stream.
				byte[] input = binReader.ReadBytes(file.ContentLength); // data of the png image
				Base64 b64 = new Base64();
				// The image bytes are base64-encoded so they can travel as the string parameter
				// "input".
				string inputbase64 = b64.encodeBytes(Bytes.ofData(input)).ToString();

				// generating the input for the hand recognition servlet
				Hash<string> parameters = new Hash<string>();
				// Unlike the stroke endpoints, "input" and "canvas" are not copied from the
				// request; input comes from the upload.
				var args = new string[] { "s", "outinkml", "symbols", "structure", "grammar" };
				for (int i = 0; i < args.Length; i++)
				parameters.set(args[i], Request[args[i]]);
				parameters.set("input", inputbase64);
                // Setting input-type makes recognize skip the bracket check, which base64 text
                // would fail.
                parameters.set("input-type", "image/png;base64");
				
				// recognizing the handwriting and obtaining MathML
				string output = CaldaRaManager.getInstance(Request.PhysicalApplicationPath).processRequest(parameters, "math");
				Response.ContentType = "text/plain";
				Response.ContentEncoding = UTF8Encoding.UTF8;
				Response.Write(output);			
			}
			else
			{
				// Any path not listed above gets this banner, including an empty PathInfo.
				Response.ContentType = "text/html";
				Response.ContentEncoding = UTF8Encoding.UTF8;
				Response.Write("<html><head><title>MathType SDK Hand - Server components</title></head>");
				Response.Write("<body>MathType SDK Hand services are running.</body>");
				Response.Write("</html>");
			}
		}

			/// <summary>
			/// Runs four steps in order: build the pool, then recognize a math, a text and a
			/// unicode sample. It returns an HTML paragraph at the first failure and sets
			/// test_error. Each sample locks a service with getService and unlocks it in finally,
			/// mirroring the worker in processRequest.
			/// </summary>
			private string testService()
			{
				test_error = false;
				try
				{
					// Builds the pool if it does not exist yet; any exception from the build is
					// reported together with the bin folder path.
					CaldaRaManager.getInstance(Request.PhysicalApplicationPath);
				}
				catch (Exception ex)
				{
					test_error = true;
					return "<p>Could not run MathType SDK Hand service. Please check that the service is located at '" + Request.PhysicalApplicationPath + "\\bin' (" + ex + ")</p>";
				}
				#region Testing handwriting mathematical expressions
				// Input example for a strokes2mathml request: single "x" character
				string input = "[[[94,185],[103,198],[105,201],[107,204],[109,207],[111,211],[113,214],[116,218],"
				+ "[119,221],[121,225],[124,228],[127,231],[130,235],[133,239],[136,242],[139,246],[142,250],[145,254],[149,258],"
				+ "[153,262],[156,267],[160,271],[164,275],[168,279],[172,283],[176,287],[179,291],[182,295],[185,299],[188,302],"
				+ "[190,306],[192,309],[194,312],[197,315],[198,317],[200,320],[202,322],[204,324],[206,325],[207,326],[209,325]],"
				+ "[[189,174],[183,189],[180,192],[178,196],[175,199],[172,203],[169,207],[166,210],[163,214],[160,218],[157,222],"
				+ "[155,226],[152,230],[149,235],[147,239],[144,244],[141,249],[137,254],[134,259],[131,264],[127,269],[123,274],"
				+ "[119,279],[116,284],[112,289],[109,293],[105,297],[102,302],[100,305],[97,309],[94,313],[92,316],[90,319],[87,322],"
				+ "[85,324],[84,327],[84,327],[84,327],[84,327],[84,327],[82,328],[81,329],[82,328]]]";

				string output = "";
				try
				{
					// getService may return null after its wait. recognize then returns a busy
					// error, and the output check below fails.
					CaldaRa service = CaldaRaManager.getInstance(Request.PhysicalApplicationPath).getService("math");
					Hash<string> parameters = new Hash<string>();
					parameters.set("input", input);
					try
					{
						output = CaldaRaManager.getInstance(Request.PhysicalApplicationPath).recognize(service, parameters);
					}
					finally
					{
						if (service != null)
							service.unLock();
					}
				}
				catch (Exception ex)
				{
					test_error = true;
					return "<p>MathType SDK Hand service: " + "Service error while recognizing expressions! (" + ex + ")</p>";
				}
				// The math sample passes only if the mathml field equals this exact string.
				if (!checkRecognitionOutput(output, "mathml", "<math><mi>x</mi></math>"))
				{
					test_error = true;
					return "<p>MathType SDK Hand service: " + "Unexpected handwritten math recognition results!</p>";
				}
				#endregion

				#region Testing text recognition
				// Input example for a handwriting text recognition service: single "A" character
				string input2 = "[[[56,146],[56,144],[56,143],[56,137],[58,127],[60,118],[63,107],[66,96],[70,86],[76,73],[78,67],[80,63],[80,60],[81,58],[82,58],[83,58],[84,59],[84,60],[86,63],[87,67],[89,73],[91,79],[93,89],[95,97],[97,107],[99,116],[104,127],[106,132],[109,137],[111,140],[112,141],[113,141],[112,141]],[[58,108],[59,108],[61,109],[67,110],[76,111],[88,112],[94,113],[98,113],[103,113],[105,113]]]";

				output = "";
				try
				{
					CaldaRa service = CaldaRaManager.getInstance(Request.PhysicalApplicationPath).getService("text");
					Hash<string> parameters = new Hash<string>();
					parameters.set("input", input2);
					try
					{
						output = CaldaRaManager.getInstance(Request.PhysicalApplicationPath).recognize(service, parameters);
					}
					finally
					{
						if (service != null)
							service.unLock();
					}
				}
				catch (Exception ex)
				{
					test_error = true;
					return "<p>MathType SDK Hand service: " + "Service error while recognizing text! (" + ex + ")</p>";
				}
				// The text sample passes only if the text field is exactly "A".
				if (!checkRecognitionOutput(output, "text", "A"))
				{
					test_error = true;
					return "<p>MathType SDK Hand service: " + "Unexpected handwritten text recognition results!</p>";
				}
				#endregion

				#region testing Unicode recognition
				// Input example for a handwriting Unicode recognition service: a "Σ" or "∑" symbol
				output = "";
				try
				{
					Hash<string> parameters = new Hash<string>();

					// Only the unicode sample also sends a canvas size.
					parameters.set("canvas", "[320,320]");
					CaldaRa service = CaldaRaManager.getInstance(Request.PhysicalApplicationPath).getService("unicode");
					parameters.set("input", "[[[97.625,102],[97.625,102],[98.625,102],[99.625,102],[104.625,102],[109.625,103],[122.625,103],[130.625,103],[141.625,103],[149.625,103],[155.625,103],[161.625,104],[166.625,104],[169.625,104],[173.625,104],[179.625,104],[184.625,104],[187.625,104],[191.625,104],[193.625,104],[196.625,104],[197.625,104],[199.625,104],[201.625,104],[203.625,104],[205.625,104],[206.625,104],[207.625,104],[208.625,104],[209.625,104],[210.625,104],[211.625,104],[212.625,104],[213.625,104]],[[96.625,104],[96.625,104],[96.625,103],[97.625,103],[98.625,103],[98.625,104],[100.625,106],[103.625,108],[106.625,111],[109.625,113],[112.625,116],[115.625,119],[119.625,123],[121.625,126],[127.625,129],[130.625,132],[134.625,135],[137.625,137],[142.625,140],[146.625,144],[147.625,145],[153.625,148],[155.625,149],[158.625,150],[160.625,152],[161.625,152],[161.625,153],[162.625,153],[163.625,153],[164.625,154],[164.625,155],[163.625,158],[161.625,161],[160.625,162],[155.625,169],[151.625,173],[147.625,178],[142.625,182],[138.625,186],[134.625,190],[131.625,192],[128.625,195],[126.625,197],[123.625,200],[121.625,203],[118.625,207],[116.625,209],[114.625,212],[111.625,214],[110.625,216],[109.625,218],[108.625,219],[107.625,220],[106.625,222],[105.625,223],[105.625,224],[104.625,225],[104.625,226],[103.625,227],[102.625,227],[102.625,228],[101.625,229],[100.625,230],[99.625,231],[100.625,231],[102.625,231],[107.625,231],[112.625,231],[117.625,231],[123.625,231],[130.625,231],[143.625,231],[152.625,231],[160.625,231],[169.625,231],[175.625,231],[180.625,231],[190.625,231],[194.625,231],[198.625,231],[202.625,231],[205.625,231],[211.625,231],[215.625,231],[218.625,231],[221.625,231],[224.625,231],[225.625,231],[227.625,231],[228.625,231],[229.625,231]]]");
					try
					{
						output = CaldaRaManager.getInstance(Request.PhysicalApplicationPath).recognize(service, parameters);
					}
					finally
					{
						if (service != null)
							service.unLock();
					}
				}
				catch (Exception ex)
				{
					test_error = true;
					return "<p>MathType SDK Hand service: " + "Service error while recognizing Unicode characters! (" + ex + ")</p>";
				}
				// Either of the two codes counts as a pass.
				string[] expectedUnicodes = new string[] { "003A3", "02211" };
				if (!checkRecognitionOutput(output, expectedUnicodes))
				{
					test_error = true;
					return "<p>MathType SDK Hand service: " + "Unexpected Unicode character recognition results!</p>";
				}
				#endregion

				return "<p>MathType SDK Hand service available and handwriting recognition successfully working!</p>";
			}

			/// <summary>
			/// Empty output fails at once. Otherwise the check passes only when status is "ok" and
			/// result[resultField] equals expected exactly; for example
			/// {"status":"ok","result":{"text":"A"}} with field "text" and expected "A" passes.
			/// </summary>
			private bool checkRecognitionOutput(string output, string resultField, string expected)
			{
				if (output == "")
					return false;
				object json = JSon.decode(output);
				Hash<object> jsonHash = JSon.getHash(json);
				string status = JSon.getString(jsonHash.get("status"));
				if (status.CompareTo("ok") != 0)
					return false;
				Hash<object> result = JSon.getHash(jsonHash.get("result"));
				string recognitionResult = JSon.getString(result.get(resultField));
				if (recognitionResult.CompareTo(expected) == 0)
					return true;
				return false;
			}
			/// <summary>
			/// Passes as soon as any element of result.unicodes equals any expected string. For
			/// example, a list whose second element matches the second expected code passes at that
			/// element.
			/// </summary>
			private bool checkRecognitionOutput(string output, string[] expected)
			{
				if (output == "")
					return false;
				object json = JSon.decode(output);
				Hash<object> jsonHash = JSon.getHash(json);
				string status = JSon.getString(jsonHash.get("status"));
				if (status.CompareTo("ok") != 0)
					return false;
				Hash<object> result = JSon.getHash(jsonHash.get("result"));
				Array<object> unicodes = JSon.getArray(result.get("unicodes"));
				for (int i = 0; i < unicodes.Length; i++)
					for (int j = 0; j < expected.Length; j++)
					{
						string thisUnicode = (string)unicodes.get(i);
						// Checking if the unicode is one of the expected ones
						if (thisUnicode.CompareTo(expected[j]) == 0)
							return true;
					}
				return false;
			}


			/// <summary>
			/// Serves /tick with the HTML message from License.
			/// </summary>
			private string getHTML()
			{
				return License.getHTMLMessage();
			}

            /// <summary>
            /// Calls License.init on every request with the current context URL. The key comes from
            /// the second setting, or from the first when the second is absent.
            /// </summary>
            private void initLicense()
            { 
                // Context URL of this application
                string context = getContextURL(Request);
				// Using product key
				string licenseFile = WebConfigurationManager.AppSettings[PARAMETER_NAME2];
				if (licenseFile == null)
				{
					licenseFile = WebConfigurationManager.AppSettings[PARAMETER_NAME];
				}

				License.init(licenseFile, context, new int[] { 7, 8, 9, 10 });
            }

        public static string getContextURL(System.Web.HttpRequest request)
        {
            // Get schema.
            string scheme = request.Headers["wrs-forwarded-scheme"];
            if (scheme == null)
            {
                scheme = request.Url.Scheme;
            }

            // Get host and port.
            string hostPort = request.Headers["wrs-forwarded-host"];
            string host;
            int port;
            if (hostPort == null)
            {
                host = request.Url.Host;
                port = request.Url.Port;
            }
            else
            {
                // Splits at the first colon only, so "h:8080" gives host h and port 8080.
                string[] tmp = hostPort.Split(":".ToCharArray(), 2);
                host = tmp[0];
                if (tmp.Length == 2)
                {
                    port = Std.parseInt(tmp[1]);
                }
                else if (scheme == "https")
                {
                    port = 443;
                }
                else
                {
                    port = 80;
                }
            }

            // Get context.
            string context = request.Headers["wrs-forwarded-context"];
            if (context == null)
            {
                context = "";
                // Without the header, all URL segments except the last two are joined. For the
                // path /app/CaldaRaService.aspx/recognize the segments are "/", "app/",
                // "CaldaRaService.aspx/" and "recognize", which gives "/app/".
                for (int i = 0; i < request.Url.Segments.Length - 2; i++)
                {
                    context += request.Url.Segments[i];
                }
            }
            else
            {
                if (!context.EndsWith("/"))
                {
                    context += "/";
                }
            }

            // Return URL.
            string url = scheme + "://" + host;
            // Default ports are left out; a scheme other than http or https never gets a port.
            if ((scheme == "http" && port != 80) || (scheme == "https" && port != 443))
            {
                url += ":" + port;
            }
            url += context;
            return url;
        }
    }
}
