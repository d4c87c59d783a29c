/*
 * Creates certificates or certificate collections from raw bytes and routes every load failure
 * through one helper, so callers always receive a CryptographicException whatever the underlying
 * cause.
 */
namespace pririvia
{
	using System;
	using System.Security.Cryptography;
	using System.Security.Cryptography.X509Certificates;

	internal static class CertificateLoader
	{
		public static X509Certificate2 LoadCertificate(byte[] rawData)
		{
			try
			{
				return new X509Certificate2(rawData);
			}
			catch (Exception ex)
			{
				// A null result means the failure was already a plain CryptographicException, so
				// the bare throw rethrows it with its original stack; any other result is thrown
				// as the new wrapping exception.
				ex = CertificateLoader.WrapException(ex);
				if (ex != null)
				{
					throw ex;
				}
				throw;
			}
		}

		public static X509Certificate2 LoadCertificate(byte[] rawData, string password, X509KeyStorageFlags keyStorageFlags)
		{
			try
			{
				return new X509Certificate2(rawData, password, keyStorageFlags);
			}
			catch (Exception ex)
			{
				ex = CertificateLoader.WrapException(ex);
				if (ex != null)
				{
					throw ex;
				}
				throw;
			}
		}

		public static X509Certificate2Collection LoadCollection(byte[] rawData, string password, X509KeyStorageFlags keyStorageFlags)
		{
			try
			{
				X509Certificate2Collection x509Certificate2Collection = new X509Certificate2Collection();
				x509Certificate2Collection.Import(rawData, password, keyStorageFlags);
				return x509Certificate2Collection;
			}
			catch (Exception ex)
			{
				ex = CertificateLoader.WrapException(ex);
				if (ex != null)
				{
					throw ex;
				}
				throw;
			}
		}

		private static Exception WrapException(Exception exception)
		{
			Exception ex = null;
			// Only an exact CryptographicException passes through unwrapped; a derived type or any
			// other exception is wrapped, so a FormatException becomes a CryptographicException
			// with that FormatException as its inner exception.
			if (exception == null || !(exception.GetType() == typeof(CryptographicException)))
			{
				ex = exception;
			}
			if (ex == null)
			{
				return null;
			}
			return new CryptographicException("Unable to load certificate.", ex);
		}
	}
}
