/*
 * Wraps a List<T> as a growable array. The indexer setter, insert, splice and pop accept positions
 * past either end, while get, the indexer getter and copyInto keep the List's bounds checks. join
 * and iterator hand the elements on to StringBuf and Iterator.
 */
using System;
using System.Collections.Generic;

namespace com.belrabex.std
{
	/// <summary>
	/// Haxe Array: a growable list.
	/// </summary>
	public class Array<T>
	{
		private List<T> list = new List<T>();

		public Array()
		{
		}

		public int Length
		{
			get { return list.Count; }
		}

		public int length
		{
			get { return list.Count; }
		}

		public T this[int index]
		{
			get { return list[index]; }
			// Writing past the end pads with default values first: on an empty array, a[2] = x
			// gives default, default, x and Length 3.
			set
			{
				while (list.Count <= index)
					list.Add(default(T));
				list[index] = value;
			}
		}

		public T get(int index)
		{
			return list[index];
		}

		public int push(T x)
		{
			list.Add(x);
			return list.Count;
		}

		/** Removes and returns the last element, default value when empty. */
		public T pop()
		{
			if (list.Count == 0)
				return default(T);
			T x = list[list.Count - 1];
			list.RemoveAt(list.Count - 1);
			return x;
		}

		/** Returns the last element, default value when empty. */
		public T peek()
		{
			return list.Count == 0 ? default(T) : list[list.Count - 1];
		}

		public void insert(int pos, T x)
		{
			// Clamps pos into 0..Length, so insert(-3, x) puts x first and insert(99, x) appends
			// it.
			list.Insert(Math.Min(Math.Max(pos, 0), list.Count), x);
		}

		/** Removes len elements from pos and returns them. */
		public Array<T> splice(int pos, int len)
		{
			Array<T> removed = new Array<T>();
			// A negative pos counts from the end: with 5 elements, splice(-2, 10) gets pos 3 and
			// len min(10, 2) = 2, and removes the last two.
			if (pos < 0)
				pos = Math.Max(list.Count + pos, 0);
			pos = Math.Min(pos, list.Count);
			len = Math.Max(Math.Min(len, list.Count - pos), 0);
			removed.list.AddRange(list.GetRange(pos, len));
			list.RemoveRange(pos, len);
			return removed;
		}

		public Array<T> concat(Array<T> a)
		{
			Array<T> r = new Array<T>();
			r.list.AddRange(list);
			r.list.AddRange(a.list);
			return r;
		}

		/** Removes the first element equal to x. */
		public bool remove(T x)
		{
			return list.Remove(x);
		}

		public bool contains(T x)
		{
			return list.Contains(x);
		}

		public int indexOf(T x)
		{
			return list.IndexOf(x);
		}

		public bool isEmpty()
		{
			return list.Count == 0;
		}

		public string join(string sep)
		{
			StringBuf sb = new StringBuf();
			for (int i = 0; i < list.Count; i++)
			{
				if (i > 0)
					sb.add(sep);
				// StringBuf.add writes a null element as "null".
				sb.add(list[i]);
			}
			return sb.ToString();
		}

		public void copyInto(T[] target)
		{
			list.CopyTo(target);
		}

		public Iterator<T> iterator()
		{
			return new Iterator<T>(list.GetEnumerator());
		}
	}
}
