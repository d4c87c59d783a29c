namespace pririvia
{
	/// <summary>
	/// A TLS 1.3 handshake state. Each message hands itself to the method for its type.
	/// </summary>
	internal abstract class nzyoa
	{
		public abstract flzud<rmjbh> VisitClientHello(bnhng message);

		public abstract flzud<rmjbh> VisitEncryptedExtensions(kybxk message);

		public abstract flzud<rmjbh> VisitCertificateRequest(ggiib message);

		public abstract flzud<rmjbh> VisitCertificate(hvhzr message);

		public abstract flzud<rmjbh> VisitCertificateVerify(qiibd message);

		public abstract flzud<rmjbh> VisitEndOfEarlyData(cwezp message);
	}
}
