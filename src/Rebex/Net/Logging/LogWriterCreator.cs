namespace Rebex.Net.Logging
{
	/// <summary>
	/// Creates the log writer sources of the sockets.
	/// </summary>
	internal static class LogWriterCreator
	{
		/// <summary>
		/// Creates an empty source, not yet registered.
		/// </summary>
		internal static LogWriterSource Create()
		{
			return new LogWriterSource();
		}
	}
}
