/*
 * Runs an Http request with async turned off and keeps the last body or error message it receives.
 * Both values stay null until the matching callback runs, and callers read them with getData and
 * getError.
 */
using com.belrabex.std;

namespace com.belrabex.util.sys
{
	public class HttpSync : Http
	{
		private string data;
		private string errorMessage;

		public HttpSync(string url): base(url)
		{
			base.async = false;
			data = null;
			errorMessage = null;
		}

		public override void onData(string data)
		{
			this.data = data;
		}

		public override void onError(string msg)
		{
			errorMessage = msg;
		}

		public string getData()
		{
			return data;
		}

		public string getError()
		{
			return errorMessage;
		}
	}
}
