using pririvia;

namespace Rebex
{
	/// <summary>
	/// Writes to a logger that may be absent, formatting the message only when its level is logged.
	/// </summary>
	internal static class LogHelper
	{
		/// <summary>
		/// Whether there is a logger and it logs the level.
		/// </summary>
		public static bool IsEnabled(Logger log, LogLevel level)
		{
			return log != null && log.ShouldLog(level);
		}

		/// <summary>
		/// Writes a formatted message when the level is logged.
		/// </summary>
		public static void Write(Logger log, LogLevel level, string area, string format, params object[] args)
		{
			if (IsEnabled(log, level))
			{
				log.Log(level, area, format, args);
			}
		}
	}
}
