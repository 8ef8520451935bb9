/*
 * Exception that carries a message and, optionally, an inner exception, both passed unchanged to
 * the base Exception constructors.
 */
using System;

namespace com.belrabex.util.services
{
	public class PublicServicesException : Exception
	{
		public PublicServicesException(string msg, Exception th) : base(msg, th)
		{
		}

		public PublicServicesException(string msg): base(msg)
		{
		}
	}
}
