namespace Rebex.IO
{
	/// <summary>
	/// The kind of problem a multi-file transfer meets with an item.
	/// </summary>
	internal enum TransferProblemType
	{
		/// <summary>
		/// The target file exists already.
		/// </summary>
		FileExists = 1,

		/// <summary>
		/// The source file cannot be read.
		/// </summary>
		CannotReadFromFile = 2,

		/// <summary>
		/// The target file cannot be written.
		/// </summary>
		CannotWriteToFile = 3,

		/// <summary>
		/// The target directory cannot be created.
		/// </summary>
		CannotCreateDirectory = 4,
	}
}
