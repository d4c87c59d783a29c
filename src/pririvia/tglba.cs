using System;

namespace pririvia
{
	/// <summary>
	/// The access a file is opened with.
	/// </summary>
	[Flags]
	internal enum tglba
	{
		/// <summary>
		/// Reading.
		/// </summary>
		wajpc = 1,

		/// <summary>
		/// Writing.
		/// </summary>
		sohyl = 2,
	}
}
