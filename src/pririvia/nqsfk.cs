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

		/// <summary>
		/// Returns the current directory of a drive ("C:").
		/// </summary>
		public static string xwqry(string drive)
		{
			return Path.GetFullPath(drive);
		}

		/// <summary>
		/// Returns the path of the local file a stream reads or writes, or null when it is not a file stream.
		/// </summary>
		public static string vjesq(Stream stream)
		{
			FileStream file = stream as FileStream;
			return file != null ? file.Name : null;
		}

		/// <summary>
		/// Turns a name into a valid local file name, replacing the characters a local name cannot hold with '_'.
		/// </summary>
		public static string zosyg(string name)
		{
			if (name == null)
				return null;
			char[] invalid = Path.GetInvalidFileNameChars();
			char[] chars = name.ToCharArray();
			for (int i = 0; i < chars.Length; i++)
			{
				if (System.Array.IndexOf(invalid, chars[i]) >= 0)
					chars[i] = '_';
			}
			return new string(chars);
		}
	}
}
