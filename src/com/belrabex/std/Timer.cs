using System;
using System.Timers;

namespace com.belrabex.std
{
	/// <summary>
	/// Provides basic utilities for running a piece of code periodically.
	/// </summary>
	public class Timer
	{
		private System.Timers.Timer timer;

		/// <summary>
		/// Unix epoch that stamp() subtracts from UtcNow. Subtraction ignores DateTime.Kind, so the
		/// difference is measured as UTC.
		/// </summary>
		private readonly static System.DateTime StartOfEpoch = new System.DateTime(1970,1,1);

		/// <summary>
		/// Instantiates a new timer.
		/// </summary>
		/// <param name="ms">
		/// The time interval, in milliseconds, at which to run the code.
		/// </param>
		public Timer(int ms)
		{
			timer = new System.Timers.Timer(ms);
			// Elapsed fires on a thread-pool thread, so run() executes away from the creating
			// thread and can overlap itself if it takes longer than the interval.
			timer.Elapsed += runDelegate;
			timer.AutoReset = true;
			// Counting starts inside the base constructor, before any subclass constructor body
			// runs.
			timer.Start();
		}

		/// <summary>
		/// The code to run periodically.
		/// </summary>
		/// <remarks>
		/// This method should be overridden by the programmer to specify how to execute
		/// periodically. This method is defined this way due to the lack of closures in the
		/// original haxe code.
		/// </remarks>
		public virtual void run()
		{
			
		}

		/// <summary>
		/// Stops the execution of the code.
		/// </summary>
		public void stop()
		{
			if (timer != null)
			{
				timer.Stop();
				timer.Dispose();
				// Clearing the field makes further stop() calls do nothing.
				timer = null;
			}
		}

		/// <summary>
		/// Get the number of seconds since the Unix epoch.
		/// </summary>
		/// <returns>The number of seconds since the start of the era.</returns>
		public static Double stamp()
		{
			// A tick is 100 ns, so dividing by 1e7 gives seconds with a fraction; for example,
			// 15,000,000 ticks gives 1.5.
			return (System.DateTime.UtcNow - StartOfEpoch).Ticks / 1e7;
		}

		private void runDelegate(System.Object sender, System.Timers.ElapsedEventArgs args)
		{
			this.run();
		}
	}
}
