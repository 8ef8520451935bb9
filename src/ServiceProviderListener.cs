/// <summary>
/// Receives the parameters, a status code and answer text for requests addressed either by service
/// name or by URL.
/// </summary>
public interface ServiceProviderListener
{
	void serviceAnswerReceived(string serviceName, com.belrabex.std.Hash<string> parameters, int status, string answer);
	void urlAnswerReceived(string url, com.belrabex.std.Hash<string> parameters, int status, string answer);
}
