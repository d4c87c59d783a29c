using Rebex.Security.Certificates;

namespace Rebex.Net.Tls13
{
	/// <summary>
	/// Turns certificate chains into TLS 1.3 certificate entries and back.
	/// </summary>
	internal interface ICertificateHelper
	{
		/// <summary>
		/// The entries of the chain that the mode sends.
		/// </summary>
		pririvia.ArraySlice<pririvia.CertificateEntry> CreateCertificateChain(CertificateChain chain, pririvia.nsrvw chainMode);

		/// <summary>
		/// The chain of the received entries; none when a certificate cannot be read.
		/// </summary>
		pririvia.Optional<CertificateChain> TryCreateCertificateChain(pririvia.ArraySlice<pririvia.CertificateEntry> tlsCertificates);
	}
}
