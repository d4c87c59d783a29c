using Rebex.Net;
using Rebex.Security.Certificates;

namespace pririvia
{
	/// <summary>
	/// The client certificate choice of an https connection: its client certificates, and the
	/// handler the parameters had before.
	/// </summary>
	internal class apcob : ICertificateRequestHandler
	{
		public apcob(CertificateCollection certificates, ICertificateRequestHandler inner)
		{
			this.vnzrq = certificates;
			this.gsxeb = inner;
		}

		/// <summary>
		/// The client certificates of the connection, if any.
		/// </summary>
		public CertificateCollection vnzrq { get; private set; }

		/// <summary>
		/// The handler asked when the connection has no client certificates.
		/// </summary>
		public ICertificateRequestHandler gsxeb { get; private set; }
	}
}
