/*
 * Abstract base for private keys that adds the dispose pattern. Dispose and the finalizer both
 * route into one method that calls DisposeCore, with disposing true only when called from Dispose.
 * Derived operations can call EnsureNotDisposed to throw once disposal has completed.
 */
using System;
using System.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;
using pririvia;

namespace Rebex.Security.Cryptography
{
	internal abstract class AsymmetricKeyBase : IDisposable
	{
		private bool disposed;

		public abstract PrivateKeyInfo GetPrivateKeyInfo(bool includePublic);

		public abstract CspParameters GetCapiParameters();

		public abstract bool apiiv(SignatureParameters parameters, bool throwIfNotSupported);

		public abstract byte[] SignHash(byte[] value, SignatureParameters parameters);

		public abstract bool CanDecrypt(ucuop parameters, bool throwIfNotSupported);

		public abstract byte[] Decrypt(byte[] data, ucuop parameters);

		protected abstract void DisposeCore(bool disposing);

		protected AsymmetricKeyBase()
		{
		}

		protected void EnsureNotDisposed()
		{
			if (disposed)
			{
				throw new CryptographicException("Key has been disposed.");
			}
		}

		~AsymmetricKeyBase()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			// The flag is set only after DisposeCore returns, so if it throws, a later Dispose
			// call runs it again.
			if (!disposed)
			{
				DisposeCore(disposing);
				disposed = true;
			}
		}
	}
}
