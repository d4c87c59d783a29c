namespace Rebex.IO
{
	/// <summary>
	/// How a path selects the items of a traversal.
	/// </summary>
	internal enum TraversalMode
	{
		/// <summary>
		/// The items that match the path, with the whole content of matching directories.
		/// </summary>
		Recursive,

		/// <summary>
		/// The items that match the path, without descending into directories.
		/// </summary>
		NonRecursive,

		/// <summary>
		/// The files that match the last segment of the path, in its directory only.
		/// </summary>
		MatchFilesShallow,

		/// <summary>
		/// The files that match the last segment of the path, in its directory and all directories below.
		/// </summary>
		MatchFilesDeep,
	}
}
