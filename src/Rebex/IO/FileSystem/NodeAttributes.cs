namespace Rebex.IO.FileSystem
{
	/// <summary>
	/// The attributes of a node of a virtual file system.
	/// </summary>
	internal class NodeAttributes
	{
	}
}
