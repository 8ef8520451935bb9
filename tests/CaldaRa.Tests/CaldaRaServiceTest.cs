/*
 * Drives the recognizer pool end to end through CaldaRaManager. Requests go in as Hash parameters,
 * and their JSON answers are decoded back into Hashes for the checks. The tests cover the answer
 * of each type, image and malformed input, a service leased by hand, a start without a path in its
 * own application domain, and overlapping requests of one session.
 */
using System;
using System.IO;
using System.Threading;
using com.belrabex.servlet;
using com.belrabex.std;
using com.belrabex.util.json;
using Xunit;

namespace CaldaRa.Tests
{
	// The recognizers here are the stand-in engine, laid out as caldara/bin/caldara_*.exe by the test project;
	// the numbers of services come from App.config (one of each type)
	public class CaldaRaServiceTest
	{
		private static CaldaRaManager manager()
		{
			return CaldaRaManager.getInstance(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "caldara"));
		}

		private static Hash<object> process(string input, string recType, string session = null)
		{
			Hash<string> parameters = new Hash<string>();
			parameters.set("input", input);
			// A null session stays in the Hash as a key with a null value, and CaldaRa.recognize
			// leaves such keys out of the JSON it sends.
			parameters.set("s", session);
			return JSon.getHash(JSon.decode(manager().processRequest(parameters, recType)));
		}

		[Fact]
		public void processRequestAsksTheRecognizerOfEachType()
		{
			Hash<object> result = JSon.getHash(process("[[[1,2],[3,4]],[[5,6]]]", "math").get("result"));
			Assert.Equal("<math></math>", result.get("mathml"));
			Assert.Equal(2, JSon.getInt(result.get("strokes")));
			Assert.Equal(3, JSon.getInt(result.get("points")));
			Assert.Equal("", JSon.getHash(process("[[[1,2]]]", "text").get("result")).get("text"));
			// A fractional coordinate such as 1.5 is still a number, so the point is accepted.
			Assert.Equal(0, JSon.getArray(JSon.getHash(process("[[[1.5,2]]]", "unicode").get("result")).get("unicodes")).Length);
		}

		[Fact]
		public void anImageInputIsAnsweredWithItsSize()
		{
			MemoryStream png = new MemoryStream();
			// A 3 by 2 bitmap, so the width and height read from its PNG header must come back as
			// 3 and 2.
			new System.Drawing.Bitmap(3, 2).Save(png, System.Drawing.Imaging.ImageFormat.Png);
			Hash<string> parameters = new Hash<string>();
			parameters.set("input-type", "image/png;base64");
			parameters.set("input", Convert.ToBase64String(png.ToArray()));
			Hash<object> result = JSon.getHash(JSon.getHash(JSon.decode(manager().processRequest(parameters, "math"))).get("result"));
			Assert.Equal("<math></math>", result.get("mathml"));
			Assert.Equal(3, JSon.getInt(result.get("width")));
			Assert.Equal(2, JSon.getInt(result.get("height")));
			parameters.set("input", Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("no png")));
			Hash<object> answer = JSon.getHash(JSon.decode(manager().processRequest(parameters, "math")));
			Assert.Equal("error", answer.get("status"));
			Assert.Equal("Wrong input", JSon.getArray(answer.get("errors")).get(0));
		}

		[Fact]
		public void malformedInputIsAnsweredWrongInput()
		{
			// refused by the manager before any recognizer, and by the recognizer through the process
			foreach (string input in new string[] { "x", "[[1,2]]" })
			{
				Hash<object> answer = process(input, "math");
				Assert.Equal("error", answer.get("status"));
				Assert.Equal("Wrong input", JSon.getArray(answer.get("errors")).get(0));
			}
		}

		[Fact]
		public void aServiceIsLeasedOnceAndRecognizesAgainAfterAnInterrupt()
		{
			var service = manager().getService("text");
			try
			{
				// The test expects getService to return the service already leased, so another
				// tryLock fails; the finally block releases it for the other tests.
				Assert.False(service.tryLock());
				// interrupt marks the process stale, so recognize starts a new one before
				// answering.
				service.interrupt();
				Hash<string> parameters = new Hash<string>();
				parameters.set("input", "[[[1,2]]]");
				Assert.Equal("ok", JSon.getHash(JSon.decode(service.recognize(parameters))).get("status"));
			}
			finally
			{
				service.unLock();
			}
		}

		[Fact]
		public void aServiceThatCannotStartIsReported()
		{
			// a first start without the application's path names no recognizer
			AppDomain domain = AppDomain.CreateDomain("start", null, AppDomain.CurrentDomain.SetupInformation);
			try
			{
				// Statics are per application domain, so getInstance runs there apart from
				// whatever this domain already holds.
				Assert.ThrowsAny<Exception>(() => domain.DoCallBack(startWithoutPath));
			}
			finally
			{
				AppDomain.Unload(domain);
			}
		}

		private static void startWithoutPath()
		{
			CaldaRaManager.getInstance();
		}

		[Fact]
		public void aRequestOfTheSameSessionSupersedesAWaitingOne()
		{
			Hash<object> first = null;
			Hash<object> second = null;
			// Holding the math service keeps both requests waiting for it.
			var service = manager().getService("math");
			Thread firstRequest = new Thread(() => first = process("[[[1,2]]]", "math", "waiting"));
			Thread secondRequest = new Thread(() => second = process("[[[1,2]]]", "math", "waiting"));
			firstRequest.Start();
			Thread.Sleep(200);
			secondRequest.Start();
			// The first request has to end with an error while the service is still held, before
			// unLock lets the second one through.
			firstRequest.Join();
			service.unLock();
			secondRequest.Join();
			Assert.Equal("error", first.get("status"));
			Assert.Equal("ok", second.get("status"));
			Thread.Sleep(200);
			Assert.Equal("ok", process("[[[1,2]]]", "math").get("status"));
		}

		[Fact]
		public void theLastOfTwoQuickRequestsOfASessionIsAnswered()
		{
			// the first request is still being recognized when the second one comes
			string strokes = "[[" + string.Join(",", System.Linq.Enumerable.Repeat("[1,2]", 20000)) + "]]";
			process(strokes, "math");
			for (int i = 0; i < 10; i++)
			{
				// Each round uses its own session, so a request left over from one round cannot
				// supersede the next.
				string session = "quick" + i;
				Thread firstRequest = new Thread(() => process(strokes, "math", session));
				firstRequest.Start();
				// 20 ms gives the long request time to reach the recognizer first; its own answer
				// is not checked.
				Thread.Sleep(20);
				Assert.Equal("ok", process("[[[1,2]]]", "math", session).get("status"));
				firstRequest.Join();
			}
		}
	}
}
