/*
 * Adapts an IEnumerator to Haxe's hasNext/next pair by reading one element ahead and caching
 * whether it exists.
 */
using System;
using System.Collections.Generic;

namespace com.belrabex.std
{
	/// <summary>
	/// Haxe iterator: hasNext() may be called any number of times before next().
	/// </summary>
	public class Iterator<T>
	{
		private IEnumerator<T> enumerator;
		private bool ahead;
		private bool more;

		protected Iterator()
		{
		}

		public Iterator(IEnumerator<T> enumerator)
		{
			this.enumerator = enumerator;
		}

		/// <summary>
		/// Wraps another Iterator through a lazy enumerator, so its elements are pulled only as
		/// this one advances.
		/// </summary>
		public Iterator(Iterator<T> iterator) : this(iterate(iterator))
		{
		}

		private static IEnumerator<T> iterate(Iterator<T> iterator)
		{
			while (iterator.hasNext())
				yield return iterator.next();
		}

		public virtual bool hasNext()
		{
			// ahead records that MoveNext already ran, so repeated hasNext calls skip nothing.
			if (!ahead)
			{
				more = enumerator.MoveNext();
				ahead = true;
			}
			return more;
		}

		public virtual T next()
		{
			if (!hasNext())
				throw new InvalidOperationException("No more elements");
			ahead = false;
			return enumerator.Current;
		}
	}
}
