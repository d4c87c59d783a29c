namespace pririvia
{
	/// <summary>
	/// A file opened by a file-system provider.
	/// </summary>
	internal interface rwtpa
	{
	}
}
