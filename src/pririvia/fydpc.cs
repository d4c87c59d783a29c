using Rebex.Net;

namespace pririvia
{
	/// <summary>
	/// The certificate validator service of a TLS 1.3 handshake; the chain itself is checked
	/// through the parameters' CertificateVerifier.
	/// </summary>
	internal class fydpc : ypqje
	{
		private readonly TlsParameters parameters;

		public fydpc(TlsParameters parameters)
		{
			this.parameters = parameters;
		}
	}
}
