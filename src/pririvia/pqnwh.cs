/*
 * Base of the keys held in a .NET AsymmetricAlgorithm (RSA, DSA, ECDsa or ECDiffieHellman).
 * Signing and verification work on hashes: RSA with PKCS#1 or PSS padding, DSA and ECDsa with
 * no padding and raw r||s signatures. Public keys are exported as SubjectPublicKeyInfo and
 * private keys as PKCS#8. The wrapped object is disposed with this key only when it is owned.
 */
using System;
using System.Security.Cryptography;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace pririvia
{
	internal abstract class pqnwh : IAsymmetricKeyInternal, ISignerInternal, IKeyInfoProviderInternal, IDisposable
	{
		private readonly AsymmetricAlgorithm algorithm;

		private readonly bool ownsKey;

		private bool disposed;

		protected pqnwh(AsymmetricAlgorithm algorithm, bool ownsKey)
		{
			if (algorithm == null)
			{
				throw new ArgumentNullException("algorithm");
			}
			this.algorithm = algorithm;
			this.ownsKey = ownsKey;
		}

		/// <summary>
		/// Gets the wrapped algorithm object.
		/// </summary>
		protected AsymmetricAlgorithm msuiv
		{
			get
			{
				if (disposed)
				{
					throw new ObjectDisposedException(GetType().Name);
				}
				return algorithm;
			}
		}

		public abstract AsymmetricKeyAlgorithmId AlgorithmId { get; }

		public abstract string AlgorithmName { get; }

		public virtual int KeySize
		{
			get { return msuiv.KeySize; }
		}

		/// <summary>
		/// Tells whether the signature parameters suit this key.
		/// </summary>
		public virtual bool apiiv(SignatureParameters parameters, bool isSigning)
		{
			if (msuiv is RSA)
			{
				if (parameters.PaddingScheme != SignaturePadding.Pkcs1 && parameters.PaddingScheme != SignaturePadding.Pss)
				{
					return false;
				}
				if (parameters.PaddingScheme == SignaturePadding.Pss && parameters.HashAlgorithm != parameters.MgfHashAlgorithm)
				{
					return false;
				}
				HashAlgorithmName name;
				return TryGetHashName(parameters.HashAlgorithm, out name);
			}
			if (msuiv is DSA || msuiv is ECDsa)
			{
				return parameters.PaddingScheme == SignaturePadding.None;
			}
			return false;
		}

		public virtual bool obvtf(SignatureParameters parameters)
		{
			return apiiv(parameters, true);
		}

		/// <summary>
		/// Signs a hash.
		/// </summary>
		public virtual byte[] SignHash(byte[] hash, SignatureParameters parameters)
		{
			AsymmetricAlgorithm key = msuiv;
			RSA rsa = key as RSA;
			if (rsa != null)
			{
				return rsa.SignHash(hash, GetHashName(parameters), GetPadding(parameters));
			}
			CheckNoPadding(parameters);
			DSA dsa = key as DSA;
			if (dsa != null)
			{
				return dsa.CreateSignature(hash);
			}
			ECDsa ecdsa = key as ECDsa;
			if (ecdsa != null)
			{
				return ecdsa.SignHash(hash);
			}
			throw new CryptographicException("Signing is not supported by this algorithm.");
		}

		/// <summary>
		/// Verifies a signature of a hash.
		/// </summary>
		public virtual bool VerifyHash(byte[] hash, byte[] signature, SignatureParameters parameters)
		{
			AsymmetricAlgorithm key = msuiv;
			RSA rsa = key as RSA;
			if (rsa != null)
			{
				return rsa.VerifyHash(hash, signature, GetHashName(parameters), GetPadding(parameters));
			}
			CheckNoPadding(parameters);
			DSA dsa = key as DSA;
			if (dsa != null)
			{
				return dsa.VerifySignature(hash, signature);
			}
			ECDsa ecdsa = key as ECDsa;
			if (ecdsa != null)
			{
				return ecdsa.VerifyHash(hash, signature);
			}
			throw new CryptographicException("Verification is not supported by this algorithm.");
		}

		public virtual PublicKeyInfo GetPublicKeyInfo()
		{
			PublicKeyInfo info = new PublicKeyInfo();
			AsnSerializer.iyfpu(info, msuiv.ExportSubjectPublicKeyInfo());
			return info;
		}

		public virtual PrivateKeyInfo GetPrivateKeyInfo(bool includePublic)
		{
			PrivateKeyInfo info = new PrivateKeyInfo();
			AsnSerializer.iyfpu(info, msuiv.ExportPkcs8PrivateKey());
			return info;
		}

		public virtual CspParameters GetCapiParameters()
		{
			return null;
		}

		/// <summary>
		/// The key container of a persisted CNG key, or null for an ephemeral one.
		/// </summary>
		protected static CspParameters tmumd(CngKey key)
		{
			if (key == null || key.IsEphemeral)
			{
				return null;
			}
			CspParameters parameters = new CspParameters();
			parameters.KeyContainerName = key.KeyName;
			parameters.ProviderName = key.Provider.Provider;
			return parameters;
		}

		public void Dispose()
		{
			if (disposed)
			{
				return;
			}
			disposed = true;
			if (ownsKey)
			{
				algorithm.Dispose();
			}
		}

		internal static bool TryGetHashName(Rebex.Security.Certificates.SignatureHashAlgorithm hashAlgorithm, out HashAlgorithmName name)
		{
			switch (hashAlgorithm)
			{
			case Rebex.Security.Certificates.SignatureHashAlgorithm.MD5:
				name = HashAlgorithmName.MD5;
				return true;
			case Rebex.Security.Certificates.SignatureHashAlgorithm.SHA1:
				name = HashAlgorithmName.SHA1;
				return true;
			case Rebex.Security.Certificates.SignatureHashAlgorithm.SHA256:
				name = HashAlgorithmName.SHA256;
				return true;
			case Rebex.Security.Certificates.SignatureHashAlgorithm.SHA384:
				name = HashAlgorithmName.SHA384;
				return true;
			case Rebex.Security.Certificates.SignatureHashAlgorithm.SHA512:
				name = HashAlgorithmName.SHA512;
				return true;
			default:
				name = default(HashAlgorithmName);
				return false;
			}
		}

		private static HashAlgorithmName GetHashName(SignatureParameters parameters)
		{
			HashAlgorithmName name;
			if (!TryGetHashName(parameters.HashAlgorithm, out name))
			{
				throw new CryptographicException("Hash algorithm is not supported for this key.");
			}
			return name;
		}

		private static RSASignaturePadding GetPadding(SignatureParameters parameters)
		{
			switch (parameters.PaddingScheme)
			{
			case SignaturePadding.Pkcs1:
				return RSASignaturePadding.Pkcs1;
			case SignaturePadding.Pss:
				return RSASignaturePadding.Pss;
			default:
				throw new CryptographicException("Padding scheme is not supported for this algorithm.");
			}
		}

		private static void CheckNoPadding(SignatureParameters parameters)
		{
			if (parameters.PaddingScheme != SignaturePadding.None)
			{
				throw new CryptographicException("Padding scheme is not supported for this algorithm.");
			}
		}
	}
}
