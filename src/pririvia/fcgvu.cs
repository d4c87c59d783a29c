namespace pririvia
{
	/// <summary>
	/// A directory that a virtual file system has opened.
	/// </summary>
	internal interface fcgvu
	{
	}
}
