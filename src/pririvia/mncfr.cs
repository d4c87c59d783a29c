namespace pririvia
{
	/// <summary>
	/// An item's information, kept by its holder.
	/// </summary>
	internal interface mncfr
	{
	}
}
