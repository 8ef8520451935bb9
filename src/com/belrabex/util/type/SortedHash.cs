using System;
using com.belrabex.std;

namespace com.belrabex.util.type
{
	/// <summary>
	/// Hash that keeps its keys in insertion order.
	/// </summary>
	public class SortedHash<T> : Hash<T>
	{
		private Array<string> sortedKeys = new Array<string>();

		public override void set(string key, T value)
		{
			if (!exists(key))
				sortedKeys.push(key);
			base.set(key, value);
		}

		public override bool remove(string key)
		{
			sortedKeys.remove(key);
			return base.remove(key);
		}

		public override Iterator<string> keys()
		{
			return sortedKeys.iterator();
		}

		public Array<string> getSortedKeys()
		{
			return sortedKeys;
		}

		/** Sets the key as the newest one and drops the oldest ones past maxSize. */
		public void push(string key, T value, int maxSize)
		{
			remove(key);
			set(key, value);
			while (sortedKeys.Length > maxSize)
				remove(sortedKeys[0]);
		}
	}
}
