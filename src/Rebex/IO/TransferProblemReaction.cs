using System;

namespace Rebex.IO
{
	/// <summary>
	/// The reactions to a problem of a multi-file transfer; a set of them tells which are possible.
	/// </summary>
	[Flags]
	internal enum TransferProblemReaction
	{
		/// <summary>
		/// End the operation with the error.
		/// </summary>
		Fail = 1,

		/// <summary>
		/// Skip the item.
		/// </summary>
		Skip = 2,

		/// <summary>
		/// Try the item again.
		/// </summary>
		Retry = 4,

		/// <summary>
		/// Transfer the item under another name.
		/// </summary>
		Rename = 8,

		/// <summary>
		/// Overwrite the target.
		/// </summary>
		Overwrite = 16,
	}
}
