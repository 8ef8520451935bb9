/*
 * Starts the class named by the first command-line argument by calling its public static main with
 * the rest.
 */
using System;
using com.belrabex.system;

namespace com.belrabex.system
{
	public class Starter
	{

		static public void Main(string[] args)
		{
			if (args.Length == 0)
			{
				throw new Exception("Missing argument for main start class.");
			}
			string[] othersArgs = new string[args.Length - 1];
			Array.Copy(args, 1, othersArgs, 0, othersArgs.Length);
			
			// Without an assembly-qualified name, only the executing assembly and mscorlib are
			// searched.
			Type type = Type.GetType(args[0]);
			if (type == null)
			{
				throw new Exception("Missing class " + args[0]);
			}
			System.Reflection.MethodInfo method = type.GetMethod("main");
			if (method == null)
			{
				throw new Exception("Missing Main for class " + args[0]);
			}
			// The null target needs main to be static; args {"A","x","y"} passes {"x","y"}.
			method.Invoke(null, new object[] { othersArgs });
		}
}

}
