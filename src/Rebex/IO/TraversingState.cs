namespace Rebex.IO
{
	/// <summary>
	/// The steps of retrieving the items of a multi-file operation.
	/// </summary>
	internal enum TraversingState
	{
		/// <summary>
		/// The item hierarchy is being retrieved.
		/// </summary>
		HierarchyRetrieving = 1,

		/// <summary>
		/// The item hierarchy has been retrieved.
		/// </summary>
		HierarchyRetrieved = 2,

		/// <summary>
		/// The items of a directory are being retrieved.
		/// </summary>
		DirectoryRetrieving = 3,

		/// <summary>
		/// The items of a directory have been retrieved.
		/// </summary>
		DirectoryRetrieved = 4,
	}
}
