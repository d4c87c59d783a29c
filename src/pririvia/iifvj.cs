namespace pririvia
{
	/// <summary>
	/// The response that completes a <see cref="PendingResponse"/>.
	/// </summary>
	internal interface iifvj
	{
		/// <summary>
		/// Gets the values the response carries.
		/// </summary>
		object[] zihwo { get; }
	}
}
