using System;

namespace com.belrabex.system
{
	/// <summary>
	/// Exception with a constructor that accepts a message and an inner exception.
	/// </summary>
	public class ExceptionStack : System.Exception
	{
		/// <summary>
		/// Keeps ex as InnerException, so its stack trace survives under the new message.
		/// </summary>
		public ExceptionStack(string msg, Exception ex)
			: base(msg, ex)
		{
		}
	}
}
