using com.belrabex.std;

namespace com.belrabex.system
{
	public class Logger
	{
		/** value of level of log for severe errors */
		public const int SEVERE = 1000;
		/** value of level of log for warnings */
		public const int WARNING = 900;
		/** value of level of log for information, entries and exits of methods */
		public const int INFO = 800;

		/**
		* Logs a message.
		* @param level severity level
		* @param message message to log.
		*/
		public static void log(int level, string message)
		{
			string levelname;
			// Thresholds are checked from the highest down: 1000 and above is SEVERE, 900 to 999
			// WARNING, and anything lower, including negatives, INFO.
			if (level >= SEVERE)
			{
				levelname = "SEVERE";
			}
			else if (level >= WARNING) 
			{
				levelname = "WARNING";
			} 
			else 
			{
				levelname = "INFO";
			}
		}

	}
}
