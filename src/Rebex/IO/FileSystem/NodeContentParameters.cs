namespace Rebex.IO.FileSystem
{
	/// <summary>
	/// How the content of a node of a virtual file system is opened.
	/// </summary>
	internal class NodeContentParameters
	{
	}
}
