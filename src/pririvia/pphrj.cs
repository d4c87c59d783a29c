using Rebex.IO;

namespace pririvia
{
	/// <summary>
	/// Default messages of file-system errors.
	/// </summary>
	internal static class pphrj
	{
		/// <summary>
		/// Returns the message for an error status that came without one.
		/// </summary>
		public static string hqxxa(FilesystemExceptionStatus status)
		{
			switch (status)
			{
				case FilesystemExceptionStatus.InvalidPath:
					return FilesystemException.InvalidPath;
				case FilesystemExceptionStatus.ReadFault:
					return "Read fault.";
				case FilesystemExceptionStatus.WriteFault:
					return "Write fault.";
				default:
					return "File system error (" + status + ").";
			}
		}
	}
}
