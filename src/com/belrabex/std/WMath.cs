using System;

namespace com.belrabex.std
{
	/// <remarks>
	/// Minimal implementation for random number generation
	/// </remarks>
	public class WMath
	{
		/// <summary>
		/// Created lazily on first use and then shared by all callers. Creation is not
		/// synchronized.
		/// </summary>
		private static Random random_;

		/// <summary>
		/// Generates a new random positive number.
		/// </summary>
		/// <returns>
		/// A random number between <c>0</c> and <c>1</c>.
		/// </returns>
		public static double random()
		{
			// NextDouble returns values in [0, 1), so 1 itself is never produced.
			return getRandom().NextDouble();
		}

		/// <summary>
		/// Gets the instance of the random number generator.
		/// </summary>
		/// <returns>
		/// The random number generator.
		/// </returns>
		private static System.Random getRandom()
		{
			if (random_ == null)
				random_ = new Random();
			return random_;
		}
	}
}
