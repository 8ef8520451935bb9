// Stand-in for the maker's licensing component (not part of this code base, not rebuilt).
// It keeps what init() is given and ALWAYS refuses: no key, setting or date makes it licensed,
// so the recognition services stay closed and answer with getDescription().
namespace com.belrabex.servlet
{
	public static class License
	{
		private static string keyOrFile;
		private static string contextUrl;
		private static int[] versions;

		public static void init(string keyOrFile, string contextUrl, int[] versions)
		{
			License.keyOrFile = keyOrFile;
			License.contextUrl = contextUrl;
			License.versions = versions;
		}

		public static bool isLicensed()
		{
			return false;
		}

		public static bool isGracePeriod1()
		{
			return false;
		}

		public static bool isGracePeriod2()
		{
			return false;
		}

		public static string getDescription()
		{
			return "No valid licence is installed for " + contextUrl + ".";
		}

		public static string getHTMLMessage()
		{
			return "<html><head><title>Licence</title></head><body><p>"
				+ System.Web.HttpUtility.HtmlEncode(getDescription()) + "</p></body></html>";
		}
	}
}
