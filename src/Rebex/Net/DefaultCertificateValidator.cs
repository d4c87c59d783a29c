using Rebex.Security.Certificates;

namespace Rebex.Net
{
	/// <summary>
	/// Verifies the peer's chain with the configured verifier, then lets the socket's
	/// ValidatingCertificate handlers accept or reject it.
	/// </summary>
	internal class DefaultCertificateValidator : ICertificateVerifier
	{
		private readonly TlsSocket socket;

		private readonly ICertificateVerifier verifier;

		public DefaultCertificateValidator(TlsSocket socket, ICertificateVerifier verifier)
		{
			this.socket = socket;
			this.verifier = verifier ?? CertificateVerifier.Default;
		}

		public TlsCertificateAcceptance Verify(TlsSocket socket, string commonName, CertificateChain certificateChain)
		{
			var owner = this.socket as ITlsSocketInternal;
			if (owner != null && owner.HasValidatingCertificateSubscription)
			{
				var e = new SslCertificateValidationEventArgs(this.socket, commonName, certificateChain);
				owner.OnValidatingCertificate(e);
				if (e.Result.HasValue)
				{
					return e.Result.Value;
				}
			}
			return this.verifier.Verify(this.socket, commonName, certificateChain);
		}
	}
}
