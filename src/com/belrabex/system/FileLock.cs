using System;
using System.IO;
using System.Threading;
using com.belrabex.std;

namespace com.belrabex.system
{
	/// <summary>
	/// Provides a simple file lock mechanism. 
	/// </summary>
	public class FileLock
	{
		FileStream fs;
		string filename;
		
		private FileLock(FileStream fs, string filename)
		{
			this.fs = fs;
			this.filename = filename;
		}

		/// <summary>
		/// Locks for file.
		/// 
		/// This method will block until the .lock file is successfully created.
		/// </summary>
		/// <returns>The lock file as a FileLock object.</returns>
		/// <param name="filename">Filename of the file which is being locked.</param>
		/// <param name="wait">
		/// The period of time (in miliseconds) that the code will be paused until a
		/// new attempt to lock the file will be performed.
		/// </param>
		/// <param name="remaining">
		/// The amount of time that must pass until the locking exception is issued.
		/// </param>
		public static FileLock getLock(string filename, int wait, int remaining)
		{
			double start = com.belrabex.std.Timer.stamp();
			string lockFile = filename+".lock";
			try
			{
				// FileShare.None makes this open fail with IOException while another holder has
				// the lock file open.
				FileStream f = new FileStream(lockFile, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
				return new FileLock(f, lockFile);
				
			}
			catch (IOException e)
			{
				// Gives up only once remaining is below zero, so 0 still allows one more wait.
				if (remaining < 0)
				{
					throw new Error(e);
				}
				System.Threading.Thread.Sleep(wait);
				// The stamp difference is scaled by 1000 to milliseconds, so 0.25 becomes 250.
				int elapsed = (int) ((com.belrabex.std.Timer.stamp() - start) * 1000);
				return getLock(filename, wait, remaining - elapsed);
			}
		}
		
		/// <summary>
		/// Deletes the .lock file. 
		/// </summary>
		public void release()
		{
			try
			{
				fs.Close();
				fs = null;
				// The stream is closed first because the open handle would block the delete.
				File.Delete(filename);
			}
			catch (System.Exception)
			{
			}
		}
	}
}
