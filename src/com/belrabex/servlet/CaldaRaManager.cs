/*
 * Keeps one process-wide pool of recognition services of three types (math, text and unicode) and
 * lends a free one to each request. getInstance builds the pool once, from three counts in the
 * web.config app settings and an executable path derived from the folder it is given.
 * processRequest runs each request on its own worker thread; the worker calls getService to lock a
 * service of the requested type, then recognize to run it, then unlocks it. Requests carrying an
 * "s" id are tracked in the shared pendingRequests table, so a newer request with the same id
 * interrupts the older one.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Configuration;
using System.Threading;

using com.belrabex.util.json;
using com.belrabex.system;
using com.belrabex.std;


namespace com.belrabex.servlet
{
	internal class CaldaRaManager
	{
		/// <summary>
		/// Built on first use; set back to null when construction fails, so the next call tries
		/// again.
		/// </summary>
		private static CaldaRaManager instance = null;
		/// <summary>
		/// Set only when a path is passed in. A first build without a path throws at the Replace
		/// call below, and instance is left null.
		/// </summary>
		private static string pathtoexe = null;

		/// <summary>
		/// Math services come first, then text, then unicode. For counts 2, 1 and 1, indices 0-1
		/// are math, index 2 is text and index 3 is unicode.
		/// </summary>
		private CaldaRa[] services;
		/// <summary>
		/// Starts as the math count and ends as the total of all three counts (4 in the example
		/// above).
		/// </summary>
		private int numServices;
		/// <summary>
		/// Maps each "s" id to the thread currently serving it. Every access is made under a lock
		/// on this table.
		/// </summary>
		private static Hash<Thread> pendingRequests = new Hash<Thread>();

		private CaldaRaManager()
		{}

		public static CaldaRaManager getInstance()
		{
			return getInstance(null);
		}

		/// <summary>
		/// Synchronized on a static method locks on the type, so concurrent first calls still build
		/// only one pool.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public static CaldaRaManager getInstance(string path)
		{
			if (instance == null)
			{
				instance = new CaldaRaManager();
				// A missing setting reads as null and fails TryParse, so all three counts must be
				// present.
				if (!Int32.TryParse(WebConfigurationManager.AppSettings["com.belrabex.hand.servlet.numServicesMath"], out instance.numServices))
				{
					throw new InvalidOperationException("Invalid numServicesMath in web.config");
				}
				int numServicesText;
				if (!Int32.TryParse(WebConfigurationManager.AppSettings["com.belrabex.hand.servlet.numServicesText"], out numServicesText))
				{
					throw new InvalidOperationException("Invalid numServicesText in web.config");
				}
				int numServicesUnicode;
				if (!Int32.TryParse(WebConfigurationManager.AppSettings["com.belrabex.hand.servlet.numServicesUnicode"], out numServicesUnicode))
				{
					throw new InvalidOperationException("Invalid numServicesUnicode in web.config");
				}
				instance.services = new CaldaRa[instance.numServices + numServicesText + numServicesUnicode];
				if (path != null)
					pathtoexe = System.IO.Path.Combine(path, "bin", "caldara_math.exe");
				try
				{
					for (int index = 0; index < instance.numServices; index++)
						instance.services[index] = new CaldaRa(pathtoexe, "math");
					
					// Starting the "text" and the "unicode" hand recognition services
					// Replace the "math" substring by "text" or "unicode" in the same folder where "math" is located
					string pathtoexeText = pathtoexe.Replace("_math", "_text");
					for (int index = 0; index < numServicesText; index++)
						instance.services[instance.numServices + index] = new CaldaRa(pathtoexeText, "text");
					// numServices is advanced before the unicode loop so that unicode entries are
					// placed after the text ones.
					instance.numServices += numServicesText;
					string pathtoexeUnicode = pathtoexe.Replace("_math", "_unicode");
					for (int index = 0; index < numServicesUnicode; index++)
						instance.services[instance.numServices + index] = new CaldaRa(pathtoexeUnicode, "unicode");
					instance.numServices += numServicesUnicode;

				} catch (Exception)
				{
					// The services already started are stopped, and the caller learns why none runs
					foreach (CaldaRa service in instance.services)
						if (service != null)
							service.interrupt();
					instance = null;
					throw;
				}
			}
			return instance;
		}

		/// <summary>
		/// Throws when "input" is absent. Otherwise returns whatever recognize produced, or a JSON
		/// error when a newer request with the same "s" id takes over this one.
		/// </summary>
		public string processRequest(Hash<string> parameters, string recType)
		{
			if (parameters.get("input") == null) 
			{
					throw new Exception("Mandatory parameter \"input\" missing.");
			}
			string output = null;
			CaldaRa service = null;

			// service and output are captured variables shared between the worker and the polling
			// loop below. The worker's finally block unlocks the service even if the worker is
			// aborted.
			Thread thread = new Thread(
				delegate()
				{
					try
					{
						service = CaldaRaManager.getInstance().getService(recType);
						output = CaldaRaManager.getInstance().recognize(service, parameters);
					}
					finally
					{
						if (service != null)
							service.unLock();
					}
				});
			string id = parameters.get("s");
			if (id != null)
			{
				lock (pendingRequests)
					pendingRequests.set(id, thread);
			}
			thread.Start();
			// Polls every 50 ms. If pendingRequests no longer maps id to this worker, the service
			// is interrupted and the worker aborted. Clearing id stops this check from running
			// again and skips the cleanup below.
			while (!thread.Join(TimeSpan.FromMilliseconds(50)))
			{
				lock (pendingRequests)
				 if (id != null && pendingRequests.get(id) != thread)
				 {
					if (service != null)
					{
						service.interrupt();
					}
					output = "{\"status\": \"error\", \"errors\": [\"Recognition interrupted by another request\"]}";
					id = null;
					thread.Abort();
				 }
			}
			if (id != null)
			{
				// A later request of the same id may have taken the entry already
				lock (pendingRequests)
					if (pendingRequests.get(id) == thread)
						pendingRequests.remove(id);
			}
			return output;
		}

		/// <summary>
		/// Scans the array in index order on a helper thread and keeps the first service of recType
		/// whose tryLock succeeds. Returns null if none is found in time, which recognize reports
		/// as "Server is busy".
		/// </summary>
		public CaldaRa getService(string recType)
		{
			CaldaRa service2return = null;
			Thread thread = new Thread(
				delegate()
				{
					// Up to 100 rounds with a 50 milliseconds pause, bounded by the 5 seconds join below
					for (int retries = 0; (service2return == null) && (retries < 100); ++retries)
					{
						// Trying to lock the service
						for (int i = 0; (service2return == null) && (i < getInstance().numServices); ++i)
						{
							if (getInstance().services[i].getRecognitionType() == recType)
							{
								if (getInstance().services[i].tryLock())
								{
									service2return = getInstance().services[i];
								}
							}		
						}
						if (service2return == null)
						{
							Thread.Sleep(50);
						}
					}
				});
			thread.Start();
			try
			{
				// On timeout the helper is aborted and service2return stays as it was, usually
				// null.
				if (!thread.Join(TimeSpan.FromSeconds(5)))
				{
					thread.Abort();
				}
			} catch (ThreadAbortException)
			{
				// The request was interrupted while waiting: the service found for it is free again
				thread.Abort();
				thread.Join();
				if (service2return != null)
					service2return.unLock();
			}
			return service2return;
		}

		/// <summary>
		/// The bracket check is skipped when input-type is set, as for base64 images. Input is
		/// checked before the service, so malformed input gets "Wrong input" even when no service
		/// is free.
		/// </summary>
		public string recognize(CaldaRa service , Hash<string> parameters)
		{
			if (parameters.get("input-type") == null)
				if (!checkInput(parameters.get("input")))
					return "{\"status\": \"error\", \"errors\": [\"Wrong input\"]}";
			if (service == null)
				return "{\"status\": \"error\", \"errors\": [\"Server is busy\"]}";
			return service.recognize(parameters);
		}

		/// <summary>
		/// Checks only the first and last characters: "[]" passes, while "", "[x" and "x]" fail.
		/// </summary>
		private bool checkInput(string input)
		{
			if ( (input == null) || (input.Length==0) || (input[0]!='[') || (input[input.Length-1]!=']') ) return false;
			return true;
		}
		/// <summary>
		/// Returns the math executable path; it is null until the pool has been built with a path.
		/// </summary>
		public string getExecPath()
		{
			return pathtoexe;
		}
	}
}
