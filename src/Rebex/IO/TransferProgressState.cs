namespace Rebex.IO
{
	/// <summary>
	/// The steps of a multi-file transfer.
	/// </summary>
	internal enum TransferProgressState
	{
		/// <summary>
		/// A file is being transferred.
		/// </summary>
		FileTransferring = 1,

		/// <summary>
		/// A file has been transferred.
		/// </summary>
		FileTransferred = 2,

		/// <summary>
		/// A directory is being processed.
		/// </summary>
		DirectoryProcessing = 3,

		/// <summary>
		/// A block of data has been transferred.
		/// </summary>
		DataBlockProcessed = 4,

		/// <summary>
		/// The transfer has completed.
		/// </summary>
		TransferCompleted = 5,
	}
}
