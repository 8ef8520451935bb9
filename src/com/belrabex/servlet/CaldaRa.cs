using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

using com.belrabex.util.json;
using com.belrabex.std;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("CaldaRa.Tests")]

namespace com.belrabex.servlet
{
	// One recognizer process of one type (math, text or unicode), leased to one request at a time.
	// Protocol: one JSON object of the request parameters per line on the process's stdin,
	// one JSON answer per line on its stdout.
	internal class CaldaRa
	{
		/// <summary>
		/// Returned when the process cannot be started, the write fails, or stdout closes before an
		/// answer line arrives.
		/// </summary>
		private const string FAILED = "{\"status\": \"error\", \"errors\": [\"Recognition failed\"]}";

		private string pathToExe;
		private string recType;
		private Process process;
		private StreamWriter input;
		/// <summary>
		/// 0 means free and 1 means leased. It is only changed through Interlocked.
		/// </summary>
		private int locked = 0;
		// True while an answer is owed or after interrupt(): the process must be started again
		private volatile bool stale = false;

		public CaldaRa(string pathToExe, string recType)
		{
			this.pathToExe = pathToExe;
			this.recType = recType;
			start();
		}

		/// <summary>
		/// Any previous process is killed and disposed first, so each instance keeps a single child
		/// process.
		/// </summary>
		private void start()
		{
			if (process != null)
			{
				try
				{
					process.Kill();
				} catch (Exception)
				{}
				process.Dispose();
			}
			ProcessStartInfo info = new ProcessStartInfo(pathToExe);
			info.UseShellExecute = false;
			info.RedirectStandardInput = true;
			info.RedirectStandardOutput = true;
			// UTF8Encoding(false) writes no byte-order mark, so nothing precedes the first JSON
			// line in either direction.
			info.StandardOutputEncoding = new UTF8Encoding(false);
			process = Process.Start(info);
			input = new StreamWriter(process.StandardInput.BaseStream, new UTF8Encoding(false));
			stale = false;
		}

		public string getRecognitionType()
		{
			return recType;
		}

		public bool tryLock()
		{
			// Only the caller that switches 0 to 1 gets true. Concurrent callers get false and
			// must try another instance.
			return Interlocked.CompareExchange(ref locked, 1, 0) == 0;
		}

		public void unLock()
		{
			Interlocked.Exchange(ref locked, 0);
		}

		public string recognize(Hash<string> parameters)
		{
			try
			{
				if (stale || process.HasExited)
					start();
				Hash<object> request = new Hash<object>();
				Iterator<string> keys = parameters.keys();
				while (keys.hasNext())
				{
					string key = keys.next();
					// Null parameters are left out, so they are absent from the JSON rather than
					// encoded as null.
					if (parameters.get(key) != null)
						request.set(key, parameters.get(key));
				}
				// Set before writing. If the write or read throws, or interrupt() kills the
				// process, the flag stays set and the next call restarts the process. A late
				// answer is therefore never read by the next request.
				stale = true;
				input.WriteLine(JSon.encode(request));
				input.Flush();
				string answer = process.StandardOutput.ReadLine();
				// null means stdout was closed, because the process exited or was killed.
				if (answer != null)
				{
					stale = false;
					return answer;
				}
			} catch (Exception)
			{}
			return FAILED;
		}

		// Called from another thread: the pending read ends, the next recognize starts a new process
		public void interrupt()
		{
			stale = true;
			try
			{
				process.Kill();
			} catch (Exception)
			{}
		}
	}
}
