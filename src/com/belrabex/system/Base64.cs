/*
 * Turns Bytes into Base64 text and back through the framework's Convert methods, overriding the
 * BaseCode encode and decode steps; neither override reads the alphabet given to the base
 * constructor.
 */
using System;
using System.Net.Sockets;
using com.belrabex.system.service;

namespace com.belrabex.system
{
	public class Base64 : com.belrabex.std.BaseCode
	{
		public Base64() : base(com.belrabex.std.Bytes.ofString("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/"))
		{}

		public override com.belrabex.std.Bytes encodeBytes(com.belrabex.std.Bytes b)
		{
			string str = Convert.ToBase64String(b.getData());
			return com.belrabex.std.Bytes.ofString(str);
		}

		public override com.belrabex.std.Bytes decodeBytes(com.belrabex.std.Bytes b)
		{
			return com.belrabex.std.Bytes.ofData(Convert.FromBase64String(b.toString()));
		}
	}
}
