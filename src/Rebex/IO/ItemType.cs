namespace Rebex.IO
{
	/// <summary>
	/// The type of a file-system item.
	/// </summary>
	internal enum ItemType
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
		/// A symbolic link.
		/// </summary>
		Symlink = 3,
	}
}
