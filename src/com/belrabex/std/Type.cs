using System;
using System.Linq;
using System.Reflection;

namespace com.belrabex.std
{
	/// <summary>
	/// Contains methods for working with class types.
	/// </summary>
	/// <remarks>
	/// This implementation is a bit diferent from the Java one, because we don't want to keep
	/// a list of imported classes in the scripts. Instead we make use of the reflection api to
	/// retrieve the class by its name.
	/// </remarks>
	public class Type
	{
		/// <summary>
		/// Holds one registered type. Each addType call replaces the previous one, and resolveClass
		/// searches only that type's assembly.
		/// </summary>
		private static System.Type type;

		/// <summary>
		/// Gets the class of a given object.
		/// </summary>
		/// <param name='o'>
		/// The object we want to retrieve its class.
		/// </param>
		public static System.Type getClass(object o)
		{
			// A null argument throws NullReferenceException.
			return o.GetType();
		}

		/// <summary>
		/// Gets the name of the specified class.
		/// </summary>
		/// <param name='cls'>
		/// The class.
		/// </param>
		public static String getClassName(System.Type cls)
		{
			return cls.Name;
		}

		/// <summary>
		/// Tries to instantiate a class of <code>cls</code> type with the specified arguments.
		/// </summary>
		/// <param name='cls'>
		/// The class type we want to instantiate.
		/// </param>
		/// <param name='args'>
		/// Class constructor parameters.
		/// </param>
		/// <returns>
		/// The created instance.
		/// </returns>
		public static Object createInstance(System.Type cls, Array<Object> args)
		{
			try
			{
				// Null or empty args select the parameterless constructor.
				if (args != null && args.Length > 0)
				{
					object[] rawArgs = new object[args.Length];
					// Activator takes a plain object[], so the elements are copied out of the
					// Array wrapper.
					args.copyInto(rawArgs);
					return Activator.CreateInstance(cls, rawArgs);
				}
				return Activator.CreateInstance(cls);
			}
			catch (Exception e)
			{
				// Every failure is rethrown wrapped in Error, including a missing matching
				// constructor or an exception from the constructor itself.
				throw new Error(e);
			}
		}

		/// <summary>
		/// Returns the list of method names for a given class.
		/// </summary>
		/// <param name='cls'>
		/// The class we want to get its method list.
		/// </param>
		/// <returns>
		/// The list of method names.
		/// </returns>
		public static Array<String> getInstanceFields(System.Type cls)
		{
			// Without binding flags, only public methods are listed, including inherited ones and
			// property accessors. Overloads repeat the same name.
			MethodInfo[] methodInfos = cls.GetMethods();
			Array<String> names = new Array<String>();
			for (int i = 0; i < methodInfos.Length; i++)
			{
				names.push(methodInfos[i].Name);
			}
			return names;
		}

		/// <summary>
		/// An auxiliary static method to register a type object.
		/// </summary>
		/// <remarks>
		/// Before any method inside this class will be used, the user must register a type
		/// object to add the calling assembly to the list of where to load classes.
		/// </remarks>
		public static void addType(System.Type t)
		{
			type = t;
		}
		
		/// <summary>
		/// Resolves a class.
		/// </summary>
		/// <param name='name'>
		/// Name of the class to resolve. It must be a full qualified name.
		/// </param>
		/// <returns>
		/// The class with the name of name.
		/// </returns>
		public static System.Type resolveClass(string name)
		{
			// A plain name is found here only in the calling assembly or the core library; an
			// assembly-qualified name loads directly. Passing false gives null instead of
			// throwing.
			System.Type cls = System.Type.GetType(name, false);
			
			if (cls == null)
			{
				if (type != null)
				{
					Assembly assembly = Assembly.GetAssembly(type);
					// Once a type is registered, other loaded assemblies are never searched.
					cls = assembly.GetType(name, false);
				}
				else
				{
					// If the type object has not been registered, load all the rest of the
					// loaded assemblies and try to find the request type.
					foreach(Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
					{
						// The first match in assembly order wins when several assemblies define
						// the same name.
						cls = assembly.GetType(name, false);
						if (cls != null)
							break;
					}
				}
			}
			// Null when no assembly has the class.
			return cls;
		}
  	}
}
