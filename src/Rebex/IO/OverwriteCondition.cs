namespace Rebex.IO
{
	/// <summary>
	/// When an existing target file is overwritten.
	/// </summary>
	internal enum OverwriteCondition
	{
		/// <summary>
		/// Always.
		/// </summary>
		None = 0,

		/// <summary>
		/// When the target is older than the source.
		/// </summary>
		Older = 1,

		/// <summary>
		/// When the target's size differs from the source's.
		/// </summary>
		SizeDiffers = 2,
	}
}
