namespace pririvia
{
	/// <summary>
	/// The context in which a virtual file system opens and resolves paths.
	/// </summary>
	internal interface vexjt
	{
	}
}
