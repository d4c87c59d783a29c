using Rebex.Security.Certificates;

namespace Rebex.Net
{
	/// <summary>
	/// Represents server settings for TlsServer socket.
	/// </summary>
	public class TlsServerSettings
	{
		private CertificateChain serverCertificate;
		private TlsCertificatePolicy? clientCertificatePolicy;
		private DistinguishedName[] caDistinguishedNames;

		/// <summary>
		/// Gets or sets the server certificate.
		/// </summary>
		/// <value>The server certificate.</value>
		public CertificateChain ServerCertificate
		{
			get => this.serverCertificate;
			set => this.serverCertificate = value;
		}

		/// <summary>
		/// Gets or sets the client certificate policy.
		/// </summary>
		/// <value>The client certificate policy.</value>
		internal TlsCertificatePolicy? ClientCertificatePolicy
		{
			get => this.clientCertificatePolicy;
			set => this.clientCertificatePolicy = value;
		}

		/// <summary>
		/// Gets or sets the list distinguished names of CA which the server trust.
		/// </summary>
		/// <value>The CA distinguished names.</value>
		internal DistinguishedName[] CaDistinguishedNames
		{
			get => this.caDistinguishedNames;
			set => this.caDistinguishedNames = value;
		}
	}
}
