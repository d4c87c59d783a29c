using System;

namespace pririvia
{
	/// <summary>
	/// The reactions to a transfer problem as the transfer engine takes them; the overwrite reactions carry their condition.
	/// </summary>
	[Flags]
	internal enum yyfmw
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
		qoatn = 8,

		/// <summary>
		/// Overwrite the target.
		/// </summary>
		Overwrite = 16,

		/// <summary>
		/// Overwrite the target when it is older than the source.
		/// </summary>
		OverwriteOlder = 32,

		/// <summary>
		/// Overwrite the target when its size differs from the source's.
		/// </summary>
		OverwriteDifferentSize = 64,
	}
}
