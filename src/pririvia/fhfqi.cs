using Rebex.Net;

namespace pririvia
{
	/// <summary>
	/// The protocol versions of the parameters that the TLS 1.3 engine speaks: TLS 1.3, and TLS 1.2 to
	/// offer when the parameters allow it (a TLS 1.2 answer then hands over to the TLS 1.2 engine).
	/// </summary>
	internal static class fhfqi
	{
		public static OneOrMany<TlsProtocolVersion> mloza(TlsParameters parameters)
		{
			if ((parameters.Version & TlsVersion.TLS13) != 0)
			{
				return (parameters.Version & TlsVersion.TLS12) != 0 ? (OneOrMany<TlsProtocolVersion>)new[] { TlsProtocolVersion.qwamk, TlsProtocolVersion.ksvou } : (OneOrMany<TlsProtocolVersion>)TlsProtocolVersion.qwamk;
			}
			return medna.rrboy<TlsProtocolVersion>();
		}
	}
}
