using System;

namespace com.belrabex.std
{
	/// <summary>
	/// Provides methods to get information about the current system.
	/// </summary>
	class Sys
	{
		/// <summary>
		/// Terminates the current process.
		/// </summary>
		public static void exit(Int32 code)
		{
			// Does not return; the process ends with this code as its exit status.
			System.Environment.Exit(code);
		}

		/// <summary>
		/// Gets the stream object that writes in the standard output.
		/// </summary>
		/// <returns>An output stream to the standard output.</returns>
		public static FileOutput stdout()
		{
			// Each call opens a new standard output stream and wraps it in a new FileOutput.
			return new FileOutput(System.Console.OpenStandardOutput());
		}

		/// <summary>
		/// Gets the stream object that writes in the standard error output.
		/// </summary>
		/// <returns>An output stream to the standard error output.</returns>
		public static FileOutput stderr()
		{
			// Same as stdout, but for standard error; each call gives a new wrapper.
			return new FileOutput(System.Console.OpenStandardError());
		}

		/// <summary>
		/// Does nothing in this implementation.
		/// </summary>
		/// <param name="seconds">
		/// The number of seconds to sleep.
		/// </param>
		public static void sleep(Double seconds)
		{
		}

		/// <summary>
		/// Does nothing in this implementation.
		/// </summary>
		/// <param name="v">
		/// Value to write
		/// </param>
		public static void println(String v)
		{
			
		}
	}
}
