using System;
using System.IO;
using com.belrabex.std;
using com.belrabex.system;

namespace com.belrabex.util.sys
{
	/// <summary>
	/// A file or folder, as Storage with Bytes for binary content.
	/// </summary>
	public class Store
	{
		private Storage storage;

		private Store(Storage storage)
		{
			this.storage = storage;
		}

		public static Store newStore(string name)
		{
			return new Store(Storage.newStorage(name));
		}

		public static Store newStoreWithParent(Store parent, string name)
		{
			return new Store(Storage.newStorageWithParent(parent.storage, name));
		}

		public static string getCurrentPath()
		{
			return Storage.getCurrentPath();
		}

		public bool exists()
		{
			return storage.exists();
		}

		public void mkdirs()
		{
			storage.mkdirs();
		}

		public string read()
		{
			return storage.read();
		}

		public void write(string s)
		{
			storage.write(s);
		}

		public void append(string s)
		{
			storage.append(s);
		}

		/** The names in this folder, null if it is not a folder. */
		public string[] list()
		{
			return storage.isDirectory() ? storage.list() : null;
		}

		public Bytes readBinary()
		{
			return Bytes.ofData(storage.readBinary());
		}

		public void writeBinary(Bytes b)
		{
			storage.writeBinary(b.getData());
		}
	}
}
