namespace pririvia
{
	/// <summary>
	/// Makes option values.
	/// </summary>
	internal static class SafeAccessorFactory
	{
		/// <summary>
		/// Returns an option that holds the value.
		/// </summary>
		public static snefs<T> fjyaq<T>(T value)
		{
			return new snefs<T>(value);
		}

		/// <summary>
		/// Returns the empty option.
		/// </summary>
		public static snefs<T> bbten<T>()
		{
			return snefs<T>.mxgcc;
		}
	}
}
