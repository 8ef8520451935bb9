/*
 * Declares small system contracts: an access check, a string-keyed cache of Bytes, callbacks for
 * HTTP data and errors, locks obtained by id and released by the holder, and a timer task.
 */
namespace com.belrabex.util.sys
{
	public interface AccessProvider
	{
		bool requireAccess();
		bool isEnabled();
	}

	public interface Cache
	{
		void @set(string key, com.belrabex.std.Bytes value);
		/// <summary>
		/// The @ prefix lets the C# keywords set and get serve as method names.
		/// </summary>
		com.belrabex.std.Bytes @get(string key);
		void deleteAll();
		void delete(string key);
	}

	public interface HttpConnectionListener
	{
		void onHTTPData(string answer);
		void onHTTPError(string answer);
	}

	public interface Lock
	{
		void release();
	}

	public interface LockProvider
	{
		Lock getLock(string id);
	}

	public interface TimerTask
	{
		void run(TimerProxy timer);
	}
}
