using Rebex.Security.Certificates;

namespace pririvia
{
	/// <summary>
	/// The certificate chains of a TLS 1.3 session: the client's and the server's.
	/// </summary>
	internal class kozse
	{
		private readonly Optional<CertificateChain> clientChain;

		private readonly Optional<CertificateChain> serverChain;

		public kozse(Optional<CertificateChain> clientChain, Optional<CertificateChain> serverChain)
		{
			this.clientChain = clientChain;
			this.serverChain = serverChain;
		}

		/// <summary>
		/// The client's chain.
		/// </summary>
		public Optional<CertificateChain> rhmob
		{
			get { return this.clientChain; }
		}

		/// <summary>
		/// The server's chain.
		/// </summary>
		public Optional<CertificateChain> xkcip
		{
			get { return this.serverChain; }
		}
	}
}
