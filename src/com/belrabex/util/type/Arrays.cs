using System;
using com.belrabex.std;

namespace com.belrabex.util.type
{
	/// <summary>
	/// Helpers over std Array and native arrays.
	/// </summary>
	public class Arrays
	{
		public static bool contains<T>(Array<T> a, T x)
		{
			return a.contains(x);
		}

		public static bool containsInt(int[] a, int x)
		{
			return System.Array.IndexOf(a, x) != -1;
		}

		public static T firstElement<T>(Array<T> a)
		{
			return a[0];
		}

		public static T lastElement<T>(Array<T> a)
		{
			return a[a.Length - 1];
		}

		/** The comma separated values of s. */
		public static Array<string> fromCSV(string s)
		{
			Array<string> a = new Array<string>();
			foreach (string v in s.Split(','))
				a.push(v.Trim());
			return a;
		}

		public static Array<T> fromIterator<T>(Iterator<T> it)
		{
			Array<T> a = new Array<T>();
			while (it.hasNext())
				a.push(it.next());
			return a;
		}

		/** The index of the first element equal to x, -1 if absent. */
		public static int indexOfElement<T>(Array<T> a, T x)
		{
			return a.indexOf(x);
		}

		public static int[] newIntArray(int n, int fill)
		{
			int[] a = new int[n];
			for (int i = 0; i < n; i++)
				a[i] = fill;
			return a;
		}
	}
}
