using Rebex.IO.FileSystem;

namespace pririvia
{
	/// <summary>
	/// A node of a virtual file system.
	/// </summary>
	internal interface IFileSystemNode
	{
		/// <summary>
		/// Replaces the content of the node.
		/// </summary>
		void bpqlr(NodeContent content);
	}
}
