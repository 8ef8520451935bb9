/*
 * Adapts service-provider callbacks to a PublicServicesListener. Both answer callbacks ignore
 * their name, URL, parameters and status arguments and pass only the answer text on. callAdaptee
 * decodes it as JSON and hands the status, a string map of result, and the warning and error
 * arrays to onResult.
 */
using System;
using com.belrabex.system;
using com.belrabex.system.service;
using com.belrabex.std;
using com.belrabex.util.json;

namespace com.belrabex.util.services
{
	public class ServiceToPublicListenerWrapper : ServiceProviderListener
	{
		private PublicServicesListener publicServicesListener;

		public ServiceToPublicListenerWrapper(PublicServicesListener publicServicesListener)
		{
			this.publicServicesListener = publicServicesListener;
		}

		public void serviceAnswerReceived(string serviceName, Hash<string> parameters, int status, string answer)
		{
			callAdaptee(answer);
		}

		public void urlAnswerReceived(string url, Hash<string> parameters, int status, string answer)
		{
			callAdaptee(answer);
		}

		private void callAdaptee(string answerString)
		{
			// Each absent field among result, warnings and errors stays null rather than empty,
			// and result values and list items are converted with JSon.getString.
			Hash<object> answer = JSon.getHash(JSon.decode(answerString));

			string _status = JSon.getString(answer.get("status"));
			System.Collections.Generic.Dictionary<string, string> result = null;

			if (answer.exists("result"))
			{
				Hash<object> r = JSon.getHash(answer.get("result"));
				result = PropertiesTools.newProperties();
				Iterator<string> keys = r.keys();
				while (keys.hasNext())
				{
					string key = keys.next();
					PropertiesTools.setProperty(result, key, JSon.getString(r.get(key)));
				}
			}

			string[] warnings = null;
			if (answer.exists("warnings"))
			{
				Array<object> w = JSon.getArray(answer.get("warnings"));
				warnings = new string[w.Length];
				for (int i = 0; i < w.Length; i++)
					warnings[i] = JSon.getString(w[i]);
			}

			string[] errors = null;
			if (answer.exists("errors"))
			{
				Array<object> e = JSon.getArray(answer.get("errors"));
				errors = new string[e.Length];
				for (int i = 0; i < e.Length; i++)
					errors[i] = JSon.getString(e[i]);

				// Only the first error is written to the console; all of them still go to the
				// listener.
				if (errors.Length > 0)
					System.Console.WriteLine(errors[0]);
			} 

			publicServicesListener.onResult(_status, result, warnings, errors);
		}
	}
}
