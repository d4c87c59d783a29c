namespace pririvia
{
	/// <summary>
	/// The path of a node of a virtual file system.
	/// </summary>
	internal interface xsqrh
	{
	}
}
