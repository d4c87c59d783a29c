namespace pririvia
{
	/// <summary>
	/// A path that a virtual file system resolves against a base path.
	/// </summary>
	internal interface mwhce
	{
	}
}
