namespace Rebex.IO
{
	/// <summary>
	/// What a path of a file set is checked for.
	/// </summary>
	internal enum FileSetMatchMode
	{
		/// <summary>
		/// Whether the file at the path belongs to the set.
		/// </summary>
		MatchFile,

		/// <summary>
		/// Whether the directory at the path belongs to the set.
		/// </summary>
		MatchDirectory,

		/// <summary>
		/// Whether the directory at the path may hold items of the set, so that a traversal descends into it.
		/// </summary>
		TraverseDirectory,
	}
}
