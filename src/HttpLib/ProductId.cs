namespace HttpLib
{
	/// <summary>
	/// Identifies a component.
	/// </summary>
	internal enum ProductId
	{
		Http,
		Tls,
	}
}
