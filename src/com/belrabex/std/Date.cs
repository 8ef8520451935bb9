/*
 * Wraps a UTC DateTime, and only now() creates one.
 */
using System;

namespace com.belrabex.std
{
	/// <summary>
	/// Haxe Date.
	/// </summary>
	public class Date
	{
		private DateTime time;

		private Date(DateTime time)
		{
			this.time = time;
		}

		public static Date now()
		{
			return new Date(DateTime.UtcNow);
		}

		/** Milliseconds since 1970-01-01 UTC. */
		public double getTime()
		{
			// The double keeps fractional milliseconds.
			return (time - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
		}
	}
}
