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
			Hash<object> answer = JSon.getHash(JSon.decode(answerString));

			string _status = JSon.getString(answer.get("status"));
			System.Collections.Generic.Dictionary<string, string> result = null;

			if (answer.exists("result"))
			{
				result = PropertiesTools.toProperties((Hash<string>) answer.get("result"));
			}

			string[] warnings = null;
			if (answer.exists("warnings"))
			{
				Array<string> w = (Array<string>) answer.get("warnings");
				warnings = new string[w.Length];
				w.copyInto(warnings);
			}

			string[] errors = null;
			if (answer.exists("errors"))
			{
				Array<string> e = (Array<string>) answer.get("errors");
				errors = new string[e.Length];
				e.copyInto(errors);

				System.Console.WriteLine(errors[0]);
			} 

			publicServicesListener.onResult(_status, result, warnings, errors);
		}
	}
}
