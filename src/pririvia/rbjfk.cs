namespace pririvia
{
	/// <summary>
	/// A virtual file system's source of nodes.
	/// </summary>
	internal interface rbjfk
	{
	}
}
