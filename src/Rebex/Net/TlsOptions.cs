using System;

namespace Rebex.Net
{
	/// <summary>
	/// TLS options.
	/// </summary>
	[Flags]
	public enum TlsOptions
	{
		/// <summary>
		/// No options.
		/// </summary>
		None = 0,

		/// <summary>
		/// Do not use the Extended Master Secret extension (RFC 7627).
		/// </summary>
		DisableExtendedMasterSecret = 1,

		/// <summary>
		/// Do not store negotiated sessions in the session cache.
		/// </summary>
		DoNotCacheSessions = 2,

		/// <summary>
		/// Accept a connection closed by the peer without a close_notify alert.
		/// </summary>
		AllowSilentClose = 4,

		/// <summary>
		/// Do not pad the ClientHello message.
		/// </summary>
		DisableClientHelloPadding = 8
	}
}
