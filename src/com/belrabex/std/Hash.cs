using System;
using System.Collections.Generic;

namespace com.belrabex.std
{
	/// <summary>
	/// Haxe Hash: a map with string keys.
	/// </summary>
	public class Hash<T>
	{
		protected Dictionary<string, T> map;

		public Hash()
		{
			map = new Dictionary<string, T>();
		}

		public Hash(Dictionary<string, T> map)
		{
			// Copies the given map, so later changes to either one do not reach the other.
			this.map = new Dictionary<string, T>(map);
		}

		/** Returns the value of the key, default value when missing. */
		public T get(string key)
		{
			T value;
			map.TryGetValue(key, out value);
			return value;
		}

		public virtual void set(string key, T value)
		{
			map[key] = value;
		}

		public bool exists(string key)
		{
			return map.ContainsKey(key);
		}

		public virtual bool remove(string key)
		{
			return map.Remove(key);
		}

		public virtual Iterator<string> keys()
		{
			// Keys are copied into a list, so the map may change while the keys are iterated.
			return new Iterator<string>(new List<string>(map.Keys).GetEnumerator());
		}
	}
}
