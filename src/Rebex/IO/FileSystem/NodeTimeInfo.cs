namespace Rebex.IO.FileSystem
{
	/// <summary>
	/// The times of a node of a virtual file system.
	/// </summary>
	internal class NodeTimeInfo
	{
	}
}
