/*
 * Checks how service answers reach a PublicServicesListener. ServiceToPublicListenerWrapper parses
 * a JSON answer into a status, a result map, warnings and errors. ServiceProvider.callService
 * calls a registered object and passes its JSON response through that wrapper.
 * MathMLToInternalService answers with its input wrapped in brackets under the result key
 * internal.
 */
using System.Collections.Generic;
using com.belrabex.std;
using com.belrabex.util.json;
using com.belrabex.util.services;
using Xunit;

namespace com.belrabex.editor.formula.services
{
	// The editor's service that ServiceProvider resolves by name; its caller registers it through addObject.
	public class MathMLToInternalService
	{
		public string toInternal(string mml)
		{
			JsonAPIResponse r = new JsonAPIResponse();
			// The brackets make the answer differ from the input, so the assert shows the method
			// actually ran.
			r.addResult("internal", "[" + mml + "]");
			return r.getResponse();
		}
	}
}

namespace CaldaRa.Tests
{
	public class ServiceTest
	{
		class Listener : PublicServicesListener
		{
			public string status;
			public Dictionary<string, string> result;
			public string[] warnings;
			public string[] errors;

			public void onResult(string status, Dictionary<string, string> result, string[] warnings, string[] errors)
			{
				this.status = status;
				this.result = result;
				this.warnings = warnings;
				this.errors = errors;
			}
		}

		[Fact]
		public void wrapperForwardsAJsonAnswerToThePublicListener()
		{
			Listener l = new Listener();
			new ServiceToPublicListenerWrapper(l).urlAnswerReceived("http://127.0.0.1/x", new Hash<string>(), 200,
				"{\"status\":\"error\",\"result\":{\"mml\":\"<math/>\"},\"warnings\":[\"w1\",\"w2\"],\"errors\":[\"é\"]}");
			Assert.Equal("error", l.status);
			Assert.Equal("<math/>", l.result["mml"]);
			Assert.Equal(new string[] { "w1", "w2" }, l.warnings);
			Assert.Equal(new string[] { "é" }, l.errors);
			new ServiceToPublicListenerWrapper(l).urlAnswerReceived("http://127.0.0.1/x", new Hash<string>(), 200, "{\"status\":\"ok\",\"errors\":[]}");
			Assert.Equal("ok", l.status);
			// An empty errors array gives an empty array, while a missing errors key gives null,
			// as the next test shows.
			Assert.Empty(l.errors);
		}

		[Fact]
		public void serviceProviderCallsTheClassRegisteredThroughAddObject()
		{
			// Registration must come before callService, which reaches this object through the
			// name mathml2internal.
			ServiceProvider.addObject(new com.belrabex.editor.formula.services.MathMLToInternalService());
			Hash<string> parameters = new Hash<string>();
			parameters.set("mml", "<math><mi>x</mi></math>");
			Listener l = new Listener();
			ServiceProvider.callService("mathml2internal", parameters, new ServiceToPublicListenerWrapper(l));
			Assert.Equal("ok", l.status);
			Assert.Equal("[<math><mi>x</mi></math>]", l.result["internal"]);
			Assert.Null(l.errors);
		}
	}
}
