using System;
using System.Globalization;
using Rebex;

namespace pririvia
{
	/// <summary>
	/// Logging shortcuts that do nothing for a missing logger and build the message only when its level is logged.
	/// </summary>
	internal static class iegiq
	{
		public static bool ShouldLog(this Logger log, LogLevel level)
		{
			return log != null && log.ShouldLog(level);
		}

		public static void Log(this Logger log, LogLevel level, string area, string format, object arg0)
		{
			if (ShouldLog(log, level))
			{
				log.mqlaf(level, area, string.Format(CultureInfo.InvariantCulture, format, arg0));
			}
		}

		public static void sxnlz(this Logger log, LogLevel level, string area, string format, object arg0, object arg1)
		{
			if (ShouldLog(log, level))
			{
				log.mqlaf(level, area, string.Format(CultureInfo.InvariantCulture, format, arg0, arg1));
			}
		}

		public static void rcbdk(this Logger log, LogLevel level, string area, string format, object[] args)
		{
			if (log != null)
			{
				log.Log(level, area, format, args);
			}
		}

		/// <summary>
		/// Writes the message followed by the exception, its type, message and stack trace.
		/// </summary>
		public static void fwcon(this Logger log, LogLevel level, string area, string message, Exception error)
		{
			if (ShouldLog(log, level))
			{
				log.mqlaf(level, area, message + " " + error);
			}
		}

		/// <summary>
		/// Writes the message followed by a hex dump of the data.
		/// </summary>
		public static void gaqur(this Logger log, LogLevel level, string area, string message, ArraySlice<byte> data)
		{
			if (ShouldLog(log, level))
			{
				ArraySegment<byte> segment = data;
				log.drvoq(level, area, message, segment.Array, segment.Offset, segment.Count);
			}
		}
	}
}
