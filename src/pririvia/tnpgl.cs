using System;
using Rebex;

namespace pririvia
{
	/// <summary>
	/// Turns an exception thrown while processing a message into the error result of the node.
	/// </summary>
	internal static class tnpgl
	{
		public static Tls13Result<T> vlrbj<T>(Exception exception, object message, Logger log)
		{
			if (log != null && iegiq.ShouldLog(log, LogLevel.Debug))
			{
				iegiq.sxnlz(log, LogLevel.Debug, "TLS", "Processing {0} failed: {1}", message, exception);
			}
			// a peer that answers with an older version is handed over, not alerted
			DataflowFailure error = exception is Rebex.Net.Tls13.Compatibility.Tls13DowngradeRequiredException
				? DataflowFailure.oeipm((Optional<Exception>)exception)
				: new DataflowFailure((Optional<Tls13Alert>)new Tls13Alert(Tls13AlertLevel._ipcg, exception.hnelf()), (Optional<Exception>)exception, false);
			return Tls13ResultHelper.rsrod<T>(error);
		}
	}
}
