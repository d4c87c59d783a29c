namespace pririvia
{
	/// <summary>
	/// The result of an operation that gives no value: it has one value only.
	/// </summary>
	internal struct VoidResult
	{
		/// <summary>
		/// The one value.
		/// </summary>
		public static readonly VoidResult tayck = default(VoidResult);
	}
}
