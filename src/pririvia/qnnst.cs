namespace pririvia
{
	/// <summary>
	/// A file that a virtual file system has opened.
	/// </summary>
	internal interface qnnst
	{
	}
}
