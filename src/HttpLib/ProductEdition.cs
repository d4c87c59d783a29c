namespace HttpLib
{
	/// <summary>
	/// Edition a component is built as.
	/// </summary>
	internal enum ProductEdition
	{
		Standard,
	}
}
