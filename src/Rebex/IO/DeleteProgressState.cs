namespace Rebex.IO
{
	/// <summary>
	/// The steps of a multi-file delete.
	/// </summary>
	internal enum DeleteProgressState
	{
		/// <summary>
		/// A file is being deleted.
		/// </summary>
		FileDeleting = 1,

		/// <summary>
		/// A directory is being processed.
		/// </summary>
		DirectoryProcessing = 2,

		/// <summary>
		/// A file has been deleted.
		/// </summary>
		FileDeleted = 3,

		/// <summary>
		/// A directory has been deleted.
		/// </summary>
		DirectoryDeleted = 4,

		/// <summary>
		/// The delete has completed.
		/// </summary>
		DeleteCompleted = 5,
	}
}
