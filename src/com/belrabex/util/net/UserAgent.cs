/*
 * Checks whether the wrapped HTTP request's User-Agent header contains the substring Trident,
 * returning true only when it does.
 */
using System;
using com.belrabex.util.type;
using com.belrabex.system.service;

namespace com.belrabex.util.net
{
	public class UserAgent
	{
		private HttpRequest request;

		public UserAgent(HttpRequest request)
		{
			this.request = request;
		}

		public bool isIe()
		{
			if (request.getHeader("User-Agent").IndexOf("Trident") != -1)
			{
				return true;
			}
			return false;
		}
	}
}
