namespace pririvia
{
	/// <summary>
	/// The starting point of a native file pointer move (the dwMoveMethod of SetFilePointerEx).
	/// </summary>
	internal enum nyhax : uint
	{
		/// <summary>
		/// From the start of the file (FILE_BEGIN).
		/// </summary>
		Begin = 0,

		/// <summary>
		/// From the current position (FILE_CURRENT).
		/// </summary>
		Current = 1,

		/// <summary>
		/// From the end of the file (FILE_END).
		/// </summary>
		End = 2,
	}
}
