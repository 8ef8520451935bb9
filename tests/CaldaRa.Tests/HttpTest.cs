/*
 * Runs a local HTTP server and checks three clients against it: the blocking HttpSync, the
 * callback-based HttpConnection and ServiceProvider.callURL. The constructor finds a free loopback
 * port, starts an HttpListener on it and hands requests to serve on a background thread. serve
 * echoes back the method, the path and the body, followed by an é, so every expected string also
 * checks UTF-8 decoding. Each test builds its URLs from url. Dispose closes the listener, which
 * ends serve.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using com.belrabex.std;
using com.belrabex.util.sys;
using Xunit;

namespace CaldaRa.Tests
{
	public class HttpTest : IDisposable
	{
		private HttpListener listener;
		private string url;

		// Answers "<method> <path> <body>" to /data, 404 to anything else.
		public HttpTest()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			url = "http://127.0.0.1:" + port + "/";
			listener = new HttpListener();
			listener.Prefixes.Add(url);
			listener.Start();
			new Thread(serve) { IsBackground = true }.Start();
		}

		private void serve()
		{
			try
			{
				while (true)
				{
					HttpListenerContext c = listener.GetContext();
					// The body is read before answering. The expected answers show it is empty for
					// HttpSync and HttpConnection, so a GET to /data echoes "GET /data é".
					string body = new StreamReader(c.Request.InputStream).ReadToEnd();
					string path = c.Request.Url.AbsolutePath;
					// Any other path gets status 404 but still the same echoed text, so a 404
					// answer to callURL carries a body too.
					if (path != "/data")
						c.Response.StatusCode = 404;
					byte[] answer = Encoding.UTF8.GetBytes(c.Request.HttpMethod + " " + path + " " + body + "\u00e9");
					c.Response.ContentLength64 = answer.Length;
					c.Response.OutputStream.Write(answer, 0, answer.Length);
					c.Response.Close();
				}
			}
			catch (Exception)
			{
				// listener stopped
			}
		}

		public void Dispose()
		{
			listener.Close();
		}

		private class Listener : HttpConnectionListener
		{
			public string data;
			public string error;
			public int thread;
			/// <summary>
			/// done lets the test thread block until either callback has run. thread records the
			/// callback's thread id so the test can compare it with its own.
			/// </summary>
			public ManualResetEvent done = new ManualResetEvent(false);

			public void onHTTPData(string answer)
			{
				data = answer;
				thread = Thread.CurrentThread.ManagedThreadId;
				done.Set();
			}

			public void onHTTPError(string answer)
			{
				error = answer;
				done.Set();
			}
		}

		[Fact]
		public void httpSyncReturnsTheDataOrTheError()
		{
			HttpSync get = new HttpSync(url + "data");
			// request(false) sends a GET and request(true) sends a POST, as the echoed method
			// shows. The result is read right after request returns, with no waiting.
			get.request(false);
			Assert.Equal("GET /data \u00e9", get.getData());
			Assert.Null(get.getError());
			HttpSync post = new HttpSync(url + "data");
			post.request(true);
			Assert.Equal("POST /data \u00e9", post.getData());
			HttpSync missing = new HttpSync(url + "missing");
			missing.request(false);
			Assert.Null(missing.getData());
			// A 404 leaves getData null and puts the status code into the error text.
			Assert.Contains("404", missing.getError());
		}

		[Fact]
		public void httpConnectionCallsItsListenerFromAnotherThread()
		{
			Listener ok = new Listener();
			new HttpConnection(url + "data", ok).request(false);
			// WaitOne caps the wait at 10 seconds, so a callback that never comes fails the assert
			// instead of hanging the test.
			Assert.True(ok.done.WaitOne(10000));
			Assert.Equal("GET /data \u00e9", ok.data);
			Assert.Null(ok.error);
			Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, ok.thread);
			Listener failed = new Listener();
			// The server is closed first, so the second request cannot connect and only
			// onHTTPError fires.
			listener.Close();
			new HttpConnection(url + "data", failed).request(false);
			Assert.True(failed.done.WaitOne(10000));
			Assert.Null(failed.data);
			Assert.NotNull(failed.error);
		}

		private class UrlListener : ServiceProviderListener
		{
			public string answers = "";

			public void serviceAnswerReceived(string service, Hash<string> parameters, int status, string answer)
			{
			}

			public void urlAnswerReceived(string url, Hash<string> parameters, int status, string answer)
			{
				// Records the last path segment with its leading slash, the decoded q, the status
				// and the answer, ending each call with '|'.
				answers += url.Substring(url.LastIndexOf('/')) + " " + parameters.get("q") + " " + status + " " + answer + "|";
			}
		}

		[Fact]
		public void callUrlPostsTheParametersAndHandsTheStatusAndAnswerOn()
		{
			Hash<string> parameters = new Hash<string>();
			parameters.set("q", "a b&c=\u00e9");
			parameters.set("n", "1");
			UrlListener l = new UrlListener();
			// a response left open holds its connection, and the next calls wait for one until they time out
			Thread calls = new Thread(() => { try { for (int i = 0; i < 4; i++) ServiceProvider.callURL(url + (i % 2 == 0 ? "data" : "missing"), parameters, l); } catch (WebException) { } }) { IsBackground = true };
			calls.Start();
			Assert.True(calls.Join(10000));
			// The posted body shows form encoding in insertion order: a space becomes '+', '&'
			// becomes %26, '=' becomes %3D and é becomes its UTF-8 bytes %C3%A9. A 404 still
			// passes its answer on. The four calls alternate between data and missing, so the pair
			// of entries appears twice.
			string answers = "/data a b&c=\u00e9 200 POST /data q=a+b%26c%3D%C3%A9&n=1\u00e9|/missing a b&c=\u00e9 404 POST /missing q=a+b%26c%3D%C3%A9&n=1\u00e9|";
			Assert.Equal(answers + answers, l.answers);
		}
	}
}
