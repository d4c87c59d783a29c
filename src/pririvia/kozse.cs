using Rebex.Security.Certificates;

namespace pririvia
{
	/// <summary>
	/// The certificate chains of a TLS 1.3 session: the client's and the server's.
	/// </summary>
	internal class kozse
	{
		private readonly snefs<CertificateChain> clientChain;

		private readonly snefs<CertificateChain> serverChain;

		public kozse(snefs<CertificateChain> clientChain, snefs<CertificateChain> serverChain)
		{
			this.clientChain = clientChain;
			this.serverChain = serverChain;
		}

		/// <summary>
		/// The client's chain.
		/// </summary>
		public snefs<CertificateChain> rhmob
		{
			get { return this.clientChain; }
		}

		/// <summary>
		/// The server's chain.
		/// </summary>
		public snefs<CertificateChain> xkcip
		{
			get { return this.serverChain; }
		}
	}
}
