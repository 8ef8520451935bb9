using System;
using System.Collections.Generic;

namespace com.belrabex.std
{
	/// <summary>
	/// Haxe Array&lt;Int&gt;.
	/// </summary>
	public class ArrayInt
	{
		private List<int> list = new List<int>();

		public int Length
		{
			get { return list.Count; }
		}

		public int this[int index]
		{
			// Read-only. Unlike Array, there is no padding setter.
			get { return list[index]; }
		}

		public void push(int x)
		{
			list.Add(x);
		}

		public bool contains(int x)
		{
			return list.Contains(x);
		}

		/** Removes the first element equal to x. */
		public bool removeElement(int x)
		{
			return list.Remove(x);
		}

		/** Sorts with the comparer, ascending when it is null. */
		public void sort(IComparer<int> comparer)
		{
			// List.Sort is not stable, so the order of equal elements may change.
			list.Sort(comparer);
		}
	}
}
