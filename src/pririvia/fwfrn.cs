using System.Security.Cryptography.X509Certificates;

namespace pririvia
{
	internal static class fwfrn
	{
		/// <summary>
		/// The SHA-1 thumbprint of the certificate's DER encoding.
		/// </summary>
		public static byte[] ofjze(X509Certificate2 certificate)
		{
			return certificate.GetCertHash();
		}
	}
}
