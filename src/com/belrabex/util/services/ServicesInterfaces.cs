/*
 * Declares a lockable, interruptible service that executes string parameters, and a listener
 * receiving status, results, warnings and errors.
 */
namespace com.belrabex.util.services
{
	public interface ConcurrentService
	{
		string execute(com.belrabex.std.Hash<string> parameters);
		void interrupt();
		bool isAvailable();
		bool tryLock();
		void unlock();
		void stop();
	}

	public interface PublicServicesListener
	{
		void onResult(string status, System.Collections.Generic.Dictionary<string, string> result, string[] warnings, string[] errors);
	}
}
