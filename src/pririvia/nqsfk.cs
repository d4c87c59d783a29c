using System.IO;

namespace pririvia
{
	/// <summary>
	/// Local file access.
	/// </summary>
	internal static class nqsfk
	{
		/// <summary>
		/// Options for opening a file.
		/// </summary>
		public enum atbev
		{
			/// <summary>
			/// No special handling.
			/// </summary>
			None = 0,
		}

		/// <summary>
		/// Opens the file at the path with the given mode, access and sharing.
		/// </summary>
		public static Stream osigd(string path, FileMode mode, FileAccess access, FileShare share, atbev options)
		{
			return new FileStream(path, mode, access, share);
		}
	}
}
