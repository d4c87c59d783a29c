namespace Rebex.Net
{
	/// <summary>
	/// What the certificate validator asks of a TLS socket: its ValidatingCertificate subscribers and its settings.
	/// </summary>
	internal interface ITlsSocketInternal
	{
		bool HasValidatingCertificateSubscription { get; }

		void OnValidatingCertificate(SslCertificateValidationEventArgs e);

		SslSettings TlsSettings { get; }
	}
}
