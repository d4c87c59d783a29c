namespace pririvia
{
	/// <summary>
	/// A virtual file system's store of node contents.
	/// </summary>
	internal interface xvyfq
	{
	}
}
