using System;
using Rebex;

namespace pririvia
{
	/// <summary>
	/// Turns an exception thrown while processing a message into the error result of the node.
	/// </summary>
	internal static class tnpgl
	{
		public static flzud<T> vlrbj<T>(Exception exception, object message, Logger log)
		{
			if (log != null && iegiq.eucat(log, LogLevel.Debug))
			{
				iegiq.sxnlz(log, LogLevel.Debug, "TLS", "Processing {0} failed: {1}", message, exception);
			}
			// a peer that answers with an older version is handed over, not alerted
			tydyl error = exception is Rebex.Net.Tls13.Compatibility.Tls13DowngradeRequiredException
				? tydyl.oeipm((snefs<Exception>)exception)
				: new tydyl((snefs<xxazr>)new xxazr(siagx._ipcg, exception.hnelf()), (snefs<Exception>)exception, false);
			return aadvv.rsrod<T>(error);
		}
	}
}
