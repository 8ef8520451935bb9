using System;

namespace com.belrabex.std
{
	/// <summary>
	/// Exception thrown by the ported Haxe code.
	/// </summary>
	public class Error : Exception
	{
		public Error(string message) : base(message)
		{
		}

		/// <summary>
		/// Keeps e as the inner exception so its stack trace is not lost.
		/// </summary>
		public Error(Exception e) : base(e.Message, e)
		{
		}
	}
}
