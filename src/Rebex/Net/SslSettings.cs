using System;
using Rebex.Security.Certificates;

namespace Rebex.Net
{
	/// <summary>
	/// TLS settings of a session: how the server's certificate is checked, and the client certificate source.
	/// </summary>
	public abstract class SslSettings
	{
		/// <summary>
		/// Gets or sets whether every server certificate is accepted without checking.
		/// </summary>
		public bool SslAcceptAllCertificates { get; set; }

		/// <summary>
		/// Gets or sets the verifier of server certificates.
		/// </summary>
		public ICertificateVerifier SslServerCertificateVerifier { get; set; } = CertificateVerifier.Default;

		/// <summary>
		/// Gets or sets the options of the built-in server certificate check.
		/// </summary>
		public ValidationOptions SslServerCertificateValidationOptions { get; set; }

		/// <summary>
		/// Gets or sets whether the built-in check applies the stricter key usage policy.
		/// </summary>
		public bool SslStrictKeyUsageValidation { get; set; }

		/// <summary>
		/// Whether the TLS socket made over a connection owns (and closes) that connection.
		/// </summary>
		internal bool rpvcl { get; set; } = true;

		/// <summary>
		/// A factory of custom secure streams over the connection (session, parameters, stream),
		/// used instead of the TLS socket when set.
		/// </summary>
		internal Func<object, TlsParameters, System.IO.Stream, System.IO.Stream> bhsbl { get; set; }

		/// <summary>
		/// Makes the TLS parameters of a client connection to the server: the server name to check the
		/// certificate against and the certificate check these settings describe (the owner's
		/// ValidatingCertificate handlers, then the verifier).
		/// </summary>
		internal TlsParameters vgfbq(ICertificateVerifier verifier, pririvia.ddtwg owner, string serverName, Func<string, Exception> createCancelException)
		{
			var parameters = new TlsParameters();
			parameters.CommonName = serverName;
			parameters.CertificateVerifier = new pririvia.nlxlk(owner, verifier);
			return parameters;
		}

		internal abstract ClientCertificateDataProvider GetClientCertificateDataProvider();
	}
}
