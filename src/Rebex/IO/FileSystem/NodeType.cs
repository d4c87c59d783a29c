using System;

namespace Rebex.IO.FileSystem
{
	/// <summary>
	/// The types of the nodes of a virtual file system; a set of them selects nodes.
	/// </summary>
	[Flags]
	internal enum NodeType
	{
		/// <summary>
		/// A file.
		/// </summary>
		File = 1,

		/// <summary>
		/// A directory.
		/// </summary>
		Directory = 2,

		/// <summary>
		/// Files and directories.
		/// </summary>
		All = File | Directory,
	}
}
