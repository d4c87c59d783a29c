using System.Threading;

namespace Rebex.Net.Logging
{
	/// <summary>
	/// Gives each registered log writer source its own handle.
	/// </summary>
	internal static class LogWriterRegistry
	{
		private static int lastId;

		/// <summary>
		/// Registers a source and returns its new handle.
		/// </summary>
		/// <exception cref="LoggingException">No source was given.</exception>
		internal static LogWriterHandle Register(LogWriterSource source)
		{
			if (source == null)
			{
				throw new LoggingException("No log writer source to register.");
			}

			return new LogWriterHandle(Interlocked.Increment(ref lastId));
		}
	}
}
