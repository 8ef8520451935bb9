using System;
using System.IO;
using System.Net;
using System.Threading;

namespace com.belrabex.std
{
	/// <summary>
	/// Haxe Http: fetches a URL and hands the answer to onData or onError.
	/// </summary>
	public class Http
	{
		public bool async = true;
		private string url;

		public Http(string url)
		{
			this.url = url;
		}

		public virtual void onData(string data)
		{
		}

		public virtual void onError(string msg)
		{
		}

		/** Sends a GET, or a POST when post is true; runs on a thread when async. */
		public void request(bool post)
		{
			// When async, onData or onError runs on the new thread, not on the caller's.
			if (async)
				new Thread(() => send(post)).Start();
			else
				send(post);
		}

		private void send(bool post)
		{
			string data;
			try
			{
				WebClient client = new WebClient();
				client.Encoding = System.Text.Encoding.UTF8;
				// A POST sends an empty body, and the answer is decoded as UTF-8 in both cases.
				data = post ? client.UploadString(url, "") : client.DownloadString(url);
			}
			catch (Exception e)
			{
				onError(e.Message);
				return;
			}
			onData(data);
		}
	}
}
