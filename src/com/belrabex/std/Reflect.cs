using System;
using System.Reflection;

namespace com.belrabex.std
{
	/// <summary>
	/// Haxe Reflect over .NET reflection: methods are looked up by name.
	/// </summary>
	public class Reflect
	{
		/** The method named name of o (o may be a Type for static methods), null if missing. */
		public static object field(object o, string name)
		{
			System.Type t = o is System.Type ? (System.Type)o : o.GetType();
			// Finds public methods only; an overloaded name makes GetMethod throw.
			return t.GetMethod(name);
		}

		public static object callMethod(object o, object f, Array<object> args)
		{
			object[] a = new object[args.Length];
			args.copyInto(a);
			// A Type target means a static call, so no instance is passed.
			return ((MethodInfo)f).Invoke(o is System.Type ? null : o, a);
		}
	}
}
