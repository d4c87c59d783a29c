using System.Diagnostics;

namespace pririvia
{
	/// <summary>
	/// The log of messages that belong to no session.
	/// </summary>
	internal static class wqyof
	{
		/// <summary>
		/// Writes a message to the trace listeners.
		/// </summary>
		public static void ibqam(Rebex.LogLevel level, string message)
		{
			Trace.WriteLine(message, level.ToString());
		}
	}
}
