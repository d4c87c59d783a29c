namespace pririvia
{
	/// <summary>
	/// The result of a file-system provider's operation on two paths.
	/// </summary>
	internal interface qupxv
	{
	}
}
