using System;

namespace Rebex.Net.Internal
{
	/// <summary>
	/// URI helpers for the HTTP code.
	/// </summary>
	internal static class HttpUriHelper
	{
		/// <summary>
		/// Gets the effective host name of RFC 2965: the host name itself when it contains a dot,
		/// otherwise the host name followed by ".local".
		/// </summary>
		public static string GetEffectiveHostName(Uri uri)
		{
			string host = uri.Host;
			if (host.IndexOf('.') >= 0)
				return host;

			return host + ".local";
		}
	}
}
