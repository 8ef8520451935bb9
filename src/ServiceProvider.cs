using System;
using System.Web;
using com.belrabex.std;
using System.Linq;
using System.IO;
using System.Net;

/// <summary>
/// Contains a simple service provider which is intented to emulate basic calls to Belrabex system services
/// from a web site
/// </summary>
public class ServiceProvider
{

	/// <summary>
	/// Makes a call to a certain Belrabex service providing the parameters in a Hash.
	/// The result is sent to the listener object once the service has been processed.
	/// </summary>
	/// <param name="serviceName">The name of the service we want to call</param>
	/// <param name="parameters">The parameters of the service</param>
	/// <param name="listener">The listener object that will be notified as soon as the service has been called</param>
    public static void callService(String serviceName, Hash<String> parameters, ServiceProviderListener listener)
    {
		// Unknown service names match neither branch, so the listener is never called for them.
		if(serviceName == "mathml2internal")
		{
			// The converter class is resolved by its full name at run time, and a new instance is
			// created on every call.
			System.Type cls = com.belrabex.std.Type.resolveClass("com.belrabex.editor.formula.services.MathMLToInternalService");
			object instance = com.belrabex.std.Type.createInstance(cls, new Array<object>());
			object method = Reflect.field(instance, "toInternal");
			
			Array<object> ags = new Array<object>();
			// Only the "mml" parameter is passed on. Other entries in the hash are ignored.
			ags.push(parameters.get("mml"));
			
			String result = (String)Reflect.callMethod(instance, method, ags);
			// The status is always 200 here. An exception from the reflected call goes to the
			// caller and never reaches the listener.
			listener.serviceAnswerReceived(serviceName, parameters, 200, result);
		}
		else if(serviceName == "content2mathml")
		{
			System.Type cls = com.belrabex.std.Type.resolveClass("com.belrabex.editor.services.PublicServices");
			// getInstance is read as a member of the class and called with no arguments to obtain
			// the services object.
			object getInstance = Reflect.field(cls, "getInstance");
			object instanceServices = Reflect.callMethod(cls, getInstance, new Array<object>());
			object method = Reflect.field(instanceServices, "content2mathml");
			
			Array<object> ags = new Array<object>();
			ags.push(parameters.get("content"));
			// The second argument of content2mathml is always passed as null.
			ags.push(null);
			
			String result = (String)Reflect.callMethod(instanceServices, method, ags);
			listener.serviceAnswerReceived(serviceName, parameters, 200, result);
		}
    }

	/// <summary>
	/// Posts the parameters, form-encoded, to the URL.
	/// The HTTP status and the answer are sent to the listener once the URL has answered.
	/// </summary>
    public static void callURL(String url, Hash<String> parameters, ServiceProviderListener listener)
    {
		String query = "";
		Iterator<String> keys = parameters.keys();
		while (keys.hasNext())
		{
			String key = keys.next();
			// Each key and value is URL-encoded, so an '&' or '=' inside them cannot split a pair.
			// For example, {a: "1 2", b: "x&y"} gives "a=1+2&b=x%26y" (in iteration order). Empty
			// parameters give an empty body.
			query += (query.Length > 0 ? "&" : "") + WebUtility.UrlEncode(key) + "=" + WebUtility.UrlEncode(parameters.get(key));
		}
		HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
		request.Method = "POST";
		request.ContentType = "application/x-www-form-urlencoded";
		byte[] body = System.Text.Encoding.UTF8.GetBytes(query);
		using (Stream stream = request.GetRequestStream())
			stream.Write(body, 0, body.Length);
		HttpWebResponse response;
		// An HTTP error status throws a WebException. Its response is still read, so the listener
		// gets the status and the body. Failures with no response at all (connection, name lookup)
		// propagate to the caller.
		try
		{
			response = (HttpWebResponse)request.GetResponse();
		}
		catch (WebException e) when (e.Response != null)
		{
			response = (HttpWebResponse)e.Response;
		}
		using (response)
		using (StreamReader reader = new StreamReader(response.GetResponseStream()))
		{
			String answer = reader.ReadToEnd();
			listener.urlAnswerReceived(url, parameters, (int)response.StatusCode, answer);
		}
    }
	

	public static void addObject(object obj)
    {
		// Registers the runtime type of obj, not a declared type. A null obj throws
		// NullReferenceException.
		com.belrabex.std.Type.addType(obj.GetType());
    }
}
