/*
 * Routes the Http base class's data and error callbacks to the listener given at construction, so
 * that listener must be set before any callback fires.
 */
using com.belrabex.std;

namespace com.belrabex.util.sys
{
	public class HttpConnection : Http
	{
		private HttpConnectionListener listener;

		public HttpConnection(string url, HttpConnectionListener listener) : base(url)
		{
			this.listener = listener;
		}

		public override void onData(string data)
		{
			listener.onHTTPData(data);
		}

		public override void onError(string error)
		{
			listener.onHTTPError(error);
		}
	}
}
