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
		public static Optional<T> fjyaq<T>(T value)
		{
			return new Optional<T>(value);
		}

		/// <summary>
		/// Returns the empty option.
		/// </summary>
		public static Optional<T> Empty<T>()
		{
			return Optional<T>.None;
		}
	}
}
