using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using com.belrabex.std;
using com.belrabex.util.xml;

namespace com.belrabex.system
{
	/// <summary>
	/// A Storage is either a file on disk or a named resource inside an assembly. list, write,
	/// writeBinary, append, mkdirs and delete throw for resources.
	/// </summary>
	public class Storage
	{
		// default resource location
		private static String DEFAULT_RESOURCE_LOCATION = "com/belrabex/resources/";

		// types
		private static int TYPE_FILE = 0;
		private static int TYPE_RESOURCE = 1;

		// The name of the resource, empty string if it is not a resource.
		private String resourceName;

		// The assembly where the resource is stored, null if it is not a resource
		private Assembly assembly;

		// The File object, null if it is not a file.
		private FileInfo file;

		// The type of storage, either file or resource.
		private int type;

		// Creates a new system file given its name.
		public static Storage newStorage(String name)
		{
			return new Storage { file = new FileInfo(name), type = TYPE_FILE };
		}

		// Creates a new system file given its parent Storage and its name.
		public static Storage newStorageWithParent(Storage parent, String name)
		{
			Storage sf = new Storage ();
			sf.type = parent.type;
			if (parent.type == TYPE_FILE)
			{
				// Path.Combine ignores the parent when name is rooted, so an absolute name
				// replaces the parent path.
				sf.file = new FileInfo (Path.Combine (parent.file.FullName, name));
			}
			else
			{
				// A '/' is inserted only when the parent lacks one. Example: "a/b" + "c" gives
				// "a/b/c", and "a/" + "c" gives "a/c".
				sf.resourceName = parent.resourceName + (StringTools.EndsWith (parent.resourceName, "/") ? "" : "/") + name;
				sf.assembly = parent.assembly;
			}
			return sf;
		}

		/**
     	 * Creates a new system file for a resource given its name starting at
     	 * the caller assembly.
     	 */
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Storage newResourceStorage(String name)
		{
			// NoInlining keeps this method as its own frame, so GetCallingAssembly reports the
			// assembly of the code that called it.
			return newAssemblyResourceStorage(name, Assembly.GetCallingAssembly());
		}

		// Used for retrieving the caller assembly from java
		public void setResourceObject(Object obj)
		{
			// Only the assembly changes. The resource name stays as it was.
			assembly = obj.GetType().Assembly;
		}

		// Creates a new system file for a resource given its name starting on the given assembly.
		public static Storage newAssemblyResourceStorage(String name, Assembly assembly)
		{
			Storage sf = new Storage ();
			sf.type = TYPE_RESOURCE;
			// A name without a leading '/' is placed under DEFAULT_RESOURCE_LOCATION, e.g. "x.txt"
			// gives "com/belrabex/resources/x.txt". A leading '/' is dropped and the rest is kept
			// as it is.
			if (!StringTools.StartsWith (name, "/"))
			{
				name = DEFAULT_RESOURCE_LOCATION + name;
			}
			else
			{
				name = name.Substring (1);
			}
			sf.resourceName = name;
			sf.assembly = assembly;
			return sf;
		}

		// Lists the files and directories found in this directory.
		public String[] list()
		{
			if (type == TYPE_RESOURCE)
				notImplemented ();
			// Substring(n + 1) strips the directory path and its separator, leaving bare names.
			// Files come first, then directories.
			int n = file.FullName.Length;
			String[] files = Directory.GetFiles (file.FullName, "*.*");
			String[] directories = Directory.GetDirectories (file.FullName, "*.*");
			String[] ret = new String[files.Length + directories.Length];
			Array.Copy(files, 0, ret, 0, files.Length);
			Array.Copy(directories, 0, ret, files.Length, directories.Length);

			for(int i = 0; i < ret.Length; ++i)
			{
				ret [i] = ret [i].Substring (n + 1);
			}
			return ret;
		}

		// Returns a string representation of the content of this system file.
		public String read()
		{
			if (type == TYPE_FILE)
			{
				return readFile ();
			}
			else
			{
				return readResource ();
			}
		}

		private String readFile()
		{
			try
			{
				using (StreamReader sr = new StreamReader (file.FullName))
				{
					String s = sr.ReadToEnd();
					sr.Close();
					return s;
				}
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// Returns null when the resource is missing, whereas readBinary throws in that case.
		/// </summary>
		private String readResource()
		{
			String ret = null;
			using (Stream stream = this.getResourceStream ())
			{
				if (stream != null)
				{
					using (StreamReader reader = new StreamReader (stream))
					{
						ret = reader.ReadToEnd ();
					}
				}
			}
			return ret;
		}

		private Stream getResourceStream()
		{
			// The manifest lookup uses the name with every '/' replaced by '.'. exists() builds
			// its lookup name the same way.
			String name = resourceName.Replace ('/', '.');
			return assembly.GetManifestResourceStream(name);
		}

		// Writes the given string in this system file.
		public void write(String str)
		{
			writeOrAppend(str, false);
		}

		public void writeBinary(byte[] bs)
		{
			if (type == TYPE_RESOURCE)
				notImplemented ();
			try {
				File.WriteAllBytes (file.FullName, bs);
			} catch (Exception e) {
				throw e;
			}
		}

		public byte[] readBinary()
		{
			if (type == TYPE_RESOURCE) {
				// The resource is copied in 1024-byte chunks, because its length is not read
				// beforehand.
				Stream s = this.getResourceStream ();
				if (s == null)
					throw new FileNotFoundException ("Resource " + resourceName + " not found");
				MemoryStream ms = new MemoryStream ();
				byte[] data = new byte[1024];
				int read;
				while ((read = s.Read (data, 0, data.Length)) > 0)
				{
					ms.Write (data, 0, read);
				}
				s.Close ();
				return ms.ToArray ();
			} else {
				return File.ReadAllBytes (file.FullName);
			}
		}

		// Appends the given string to this system file.
		public void append(String str)
		{
			writeOrAppend(str, true);
		}

		/// <summary>
		/// With append false the file's contents are replaced, and with true str is added at the
		/// end. Either way the file is created if it does not exist.
		/// </summary>
		public void writeOrAppend(String str, bool append)
		{
			if (type == TYPE_RESOURCE)
				notImplemented ();
			try
			{
				using (StreamWriter sw = new StreamWriter(file.FullName, append))
				{
					sw.Write (str);
					sw.Flush();
					sw.Close();
				}
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		public bool isDirectory()
		{
			if (type == TYPE_FILE)
			{
				return Directory.Exists (file.FullName);
			}
			else
			{
				// For a resource the answer comes from the name alone (a trailing '/'). Nothing is
				// looked up in the assembly.
				return StringTools.EndsWith (resourceName, "/");
			}
		}

		public bool exists()
		{
			if (type == TYPE_FILE)
			{
				return isDirectory() || File.Exists(file.FullName);
			}
			else
			{
				return assembly.GetManifestResourceInfo (resourceName.Replace ('/', '.')) != null;
			}
		}

		public void mkdirs()
		{
			if (type == TYPE_RESOURCE)
				notImplemented ();
			Directory.CreateDirectory(file.FullName);
		}

		public Storage getParent()
		{
			if (type == TYPE_FILE)
				return newStorage(file.Directory.FullName);
			else
			{
				// Drops a trailing '/', then cuts after the last remaining '/', so "a/b/c.txt"
				// gives "a/b/". A name with no '/' gives "". The added leading "/" stops the
				// default location from being prefixed again.
				String newName = resourceName;
				if (StringTools.EndsWith(newName, "/")) newName = newName.Substring(0, newName.Length - 1);
				newName = newName.Substring(0, newName.LastIndexOf("/") + 1);
				return newAssemblyResourceStorage("/" + newName, assembly);
			}
		}

		public void delete()
		{
			if (type == TYPE_FILE)
			{
				file.Delete();
			}
			else
			{
				notImplemented ();
			}
		}

		public static String loadFile(String fileName)
		{
			Storage sf = newStorage(fileName);
			return sf.read();
		}

		/**
     	 * Loads the given resource as a string given its name
     	 * starting at the caller assembly.
     	 */
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static String loadResource(String name)
		{
			// NoInlining is needed here for the same reason as in newResourceStorage:
			// GetCallingAssembly has to see the real caller.
			Storage sf = newAssemblyResourceStorage(name, Assembly.GetCallingAssembly());
			return sf.read();
		}

		// Loads the given resource as a stream
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Stream getResourceStream(String name)
		{
			Storage sf = newAssemblyResourceStorage(name, Assembly.GetCallingAssembly());
			return sf.getResourceStream();
		}

		private void notImplemented()
		{
			throw new Exception ("Operation not available on this Storage");
		}

		public static String getCurrentPath()
		{
		    return System.IO.Directory.GetCurrentDirectory();
		}

		public override String ToString()
		{
			if (type == TYPE_FILE)
			{
				return file.ToString ();
			}
			else if (type == TYPE_RESOURCE)
			{
				return resourceName;
			}
			else
			{
				return null;
			}
		}
	}
}
