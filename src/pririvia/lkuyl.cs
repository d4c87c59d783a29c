using System;

namespace pririvia
{
	/// <summary>
	/// Options of a channel over a lazily created inner channel.
	/// </summary>
	[Flags]
	internal enum lkuyl
	{
		/// <summary>
		/// No options: the inner channel is created on its first use only.
		/// </summary>
		bqvqp = 0,

		/// <summary>
		/// Dispose creates the inner channel too, so that it is disposed.
		/// </summary>
		kbxjw = 1,
	}
}
