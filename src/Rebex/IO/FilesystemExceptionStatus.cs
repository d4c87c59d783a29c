namespace Rebex.IO
{
	/// <summary>
	/// The kind of file-system error a <see cref="FilesystemException"/> reports.
	/// </summary>
	internal enum FilesystemExceptionStatus
	{
		/// <summary>
		/// The path is malformed or not allowed.
		/// </summary>
		InvalidPath,

		/// <summary>
		/// Reading failed.
		/// </summary>
		ReadFault,

		/// <summary>
		/// Writing failed.
		/// </summary>
		WriteFault,

		/// <summary>
		/// The file or directory does not exist.
		/// </summary>
		PathNotFound,
	}
}
