using System;
using System.Web;
using System.Collections;
using System.Linq;
using com.belrabex.std;

namespace com.belrabex.system.service
{
	public class HttpRequest
	{
		public System.Web.HttpRequest request;
		private Hashtable extraParams = new Hashtable();

		public HttpRequest(System.Web.HttpRequest request)
		{
			this.request = request;
		}
		
		public string getParameter(string key)
		{
			// Values of the wrapped request take precedence. A value stored with setParameter is
			// seen only when the request has nothing under that key.
			if (request[key] != null)
			{
				return request[key];
			}
			else if (extraParams.Contains(key))
			{
				return (string)extraParams[key];
			}
			else
			{
				return null;
			}
		}
		
		public string getContextURL()
		{
   			return ""; 
		}

		/**
		 * Returns all the param names in the request as an array. 
		 * @return All the param names in the request as an array
		 */
		public string[] getParameterNames()
		{ 
			System.Collections.Specialized.NameValueCollection c = request.Params;
			// Union removes duplicates, so a name present both in the request and in the extra
			// parameters is listed once.
			return c.AllKeys.Union(extraParams.Keys.Cast<string>()).ToArray();
		}
		
		/**
		 * Sets a parameter	in request with the given key name and value
		 * @param key The name of the parameter
		 * @param value The given value
		 */
		public void setParameter(string key, string value)
		{
			// Stored only in this wrapper. The wrapped System.Web request is left unchanged.
			extraParams[key] = value;
		}

		/**
		 * Returns the value of the specified header
		 * @param header The header from which we want to extract its value
		 * @return The value of the specified header
		 */
		public string getHeader(string header)
		{
   			return request.Headers[header];
		}
	}
}
