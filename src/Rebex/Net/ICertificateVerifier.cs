using Rebex.Security.Certificates;

namespace Rebex.Net
{
	/// <summary>
	/// Decides whether the peer's certificate chain is accepted.
	/// </summary>
	public interface ICertificateVerifier
	{
		/// <summary>
		/// Verifies the peer's certificate chain.
		/// </summary>
		/// <param name="socket">The socket whose peer sent the chain.</param>
		/// <param name="commonName">The expected server name, or null when none is expected.</param>
		/// <param name="certificateChain">The peer's chain, leaf first.</param>
		TlsCertificateAcceptance Verify(TlsSocket socket, string commonName, CertificateChain certificateChain);
	}
}
