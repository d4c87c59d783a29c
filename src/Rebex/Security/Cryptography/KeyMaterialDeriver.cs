using System;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Derives key material from a secret agreed with another party's public key.
	/// </summary>
	internal abstract class KeyMaterialDeriver : IDisposable
	{
		/// <summary>
		/// Derives key material as the parameters say.
		/// </summary>
		public abstract byte[] DeriveKeyMaterial(KeyDerivationParameters parameters);

		~KeyMaterialDeriver()
		{
			bkdzm(false);
		}

		/// <summary>
		/// Releases the deriver's resources; disposing is false when called from the finalizer.
		/// </summary>
		internal virtual void bkdzm(bool disposing)
		{
		}

		public void Dispose()
		{
			bkdzm(true);
			GC.SuppressFinalize(this);
		}
	}
}
