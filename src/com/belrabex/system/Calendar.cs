/*
 * Holds a time as milliseconds since 1970 UTC and shifts it by whole days.
 */
using System;

namespace com.belrabex.system
{
	public class Calendar
	{
		private double timeInMillis;
		
		public Calendar(double time)
		{
			timeInMillis = time;
		}
		public void setTimeInMillis(double time)
		{
			timeInMillis = time;
		}
		public double getTimeInMillis()
		{
			return timeInMillis;
		}
		public void addDays(Int32 days)
		{
			DateTime d = new DateTime(1970, 1, 1,0,0,0, DateTimeKind.Utc);
			d = d.AddMilliseconds(timeInMillis) ;
			d = d.ToLocalTime();
			d = d.AddDays(days);
			// Days are added in local time, so the wall-clock hour is kept and a day across a
			// daylight-saving change adds 23 or 25 hours.
			timeInMillis = (d.ToUniversalTime() - new DateTime(1970, 1, 1)).TotalMilliseconds;
		}
	}
}
