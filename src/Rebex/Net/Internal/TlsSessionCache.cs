/*
 * Keeps TLS sessions by string key in a timeout dictionary, all entries sharing the timeout
 * declared below.
 */
using Rebex.Net;

namespace Rebex.Net.Internal
{
	/// <summary>
	/// Cache of TLS session.
	/// </summary>
	internal class TlsSessionCache : TimeoutDictionary<string, TlsSession>
	{
		// sessions are valid for 10 minutes only
		private const int SessionTimeout = 600 * 1000; // 10 minutes

		public TlsSessionCache()
			: base(SessionTimeout)
		{
		}
	}
}
