namespace com.belrabex.std
{
	/// <summary>
	/// Boxed boolean usable as a Hash value.
	/// </summary>
	public class StdBoolean
	{
		public static readonly StdBoolean TRUE = new StdBoolean(true);
		public static readonly StdBoolean FALSE = new StdBoolean(false);

		private bool value;

		/// <summary>
		/// The constructor is private, so TRUE and FALSE are the only instances and can be compared
		/// by reference.
		/// </summary>
		private StdBoolean(bool value)
		{
			this.value = value;
		}

		public bool booleanValue()
		{
			return value;
		}

		public override string ToString()
		{
			return value ? "true" : "false";
		}
	}
}
