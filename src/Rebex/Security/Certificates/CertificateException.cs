using System;
using System.Security.Cryptography;

namespace Rebex.Security.Certificates
{
	/// <summary>
	/// The exception that is thrown when a certificate cannot be read or used.
	/// </summary>
	public class CertificateException : CryptographicException
	{
		/// <summary>
		/// Creates a certificate exception with a message.
		/// </summary>
		public CertificateException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Creates a certificate exception with a message and the exception that caused it.
		/// </summary>
		public CertificateException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
