namespace Rebex.Net
{
	/// <summary>
	/// Built-in certificate request handlers.
	/// </summary>
	public class CertificateRequestHandler : ICertificateRequestHandler
	{
		/// <summary>
		/// A handler that sends no client certificate.
		/// </summary>
		public static readonly ICertificateRequestHandler NoCertificate = new CertificateRequestHandler();

		private CertificateRequestHandler()
		{
		}
	}
}
