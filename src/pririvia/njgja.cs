/*
 * An RSA key held by the legacy CryptoAPI provider (RSACryptoServiceProvider). That provider signs
 * only with PKCS#1 v1.5 padding and encrypts with PKCS#1 v1.5 or OAEP with SHA-1, so callers hand
 * PSS and other OAEP hashes to another provider. ozwop makes a key from a public key alone.
 */
using System;
using System.Security.Cryptography;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace pririvia
{
	[tjodl("windows")]
	internal class njgja : AsymmetricKeyBase, IAsymmetricKeyInternal, ISignerInternal, yjhbj, IKeyInfoProviderInternal
	{
		private readonly RSACryptoServiceProvider rsa;

		private njgja(RSACryptoServiceProvider rsa)
		{
			this.rsa = rsa;
		}

		/// <summary>
		/// Makes a public key from RSA public key info.
		/// </summary>
		public static IAsymmetricKeyInternal ozwop(PublicKeyInfo publicKey)
		{
			RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
			try
			{
				rsa.ImportParameters(publicKey.GetRSAParameters());
			}
			catch
			{
				rsa.Dispose();
				throw;
			}
			return new njgja(rsa);
		}

		public string AlgorithmName
		{
			get { return AsymmetricKeyAlgorithmNames.GetName(AlgorithmIdentifier.FromOid(PublicKeyInfo.RsaOid), AsymmetricKeyAlgorithmId.RSA, KeySize); }
		}

		public AsymmetricKeyAlgorithmId AlgorithmId
		{
			get { return AsymmetricKeyAlgorithmId.RSA; }
		}

		public int KeySize
		{
			get { return rsa.KeySize; }
		}

		public override PrivateKeyInfo GetPrivateKeyInfo(bool includePublic)
		{
			EnsureNotDisposed();
			return new PrivateKeyInfo(rsa.ExportParameters(true));
		}

		public PublicKeyInfo GetPublicKeyInfo()
		{
			EnsureNotDisposed();
			return new PublicKeyInfo(rsa.ExportParameters(false));
		}

		public override CspParameters GetCapiParameters()
		{
			return null;
		}

		public override bool apiiv(SignatureParameters parameters, bool throwIfNotSupported)
		{
			HashAlgorithmName name;
			bool supported = parameters.PaddingScheme == SignaturePadding.Pkcs1 && pqnwh.TryGetHashName(parameters.HashAlgorithm, out name);
			if (!supported && throwIfNotSupported)
			{
				throw new CryptographicException("Signature parameters are not supported by this key.");
			}
			return supported;
		}

		public bool obvtf(SignatureParameters parameters)
		{
			return apiiv(parameters, false);
		}

		public override byte[] SignHash(byte[] value, SignatureParameters parameters)
		{
			EnsureNotDisposed();
			apiiv(parameters, true);
			HashAlgorithmName name;
			pqnwh.TryGetHashName(parameters.HashAlgorithm, out name);
			return rsa.SignHash(value, name, RSASignaturePadding.Pkcs1);
		}

		public bool VerifyHash(byte[] value, byte[] signature, SignatureParameters parameters)
		{
			EnsureNotDisposed();
			apiiv(parameters, true);
			HashAlgorithmName name;
			pqnwh.TryGetHashName(parameters.HashAlgorithm, out name);
			return rsa.VerifyHash(value, signature, name, RSASignaturePadding.Pkcs1);
		}

		public override bool CanDecrypt(ucuop parameters, bool throwIfNotSupported)
		{
			bool supported = parameters.panab != EncryptionPaddingScheme.Oaep || (parameters.fhtyp == HashingAlgorithmId.SHA1 && parameters.kioug == HashingAlgorithmId.SHA1 && (parameters.dbthy == null || parameters.dbthy.Length == 0));
			if (!supported && throwIfNotSupported)
			{
				throw new CryptographicException("Encryption parameters are not supported by this key.");
			}
			return supported;
		}

		public bool rutke(ucuop parameters)
		{
			return CanDecrypt(parameters, false);
		}

		public byte[] xruzr(byte[] data, ucuop parameters)
		{
			EnsureNotDisposed();
			CanDecrypt(parameters, true);
			return rsa.Encrypt(data, parameters.panab == EncryptionPaddingScheme.Oaep);
		}

		public override byte[] Decrypt(byte[] data, ucuop parameters)
		{
			EnsureNotDisposed();
			CanDecrypt(parameters, true);
			return rsa.Decrypt(data, parameters.panab == EncryptionPaddingScheme.Oaep);
		}

		protected override void DisposeCore(bool disposing)
		{
			if (disposing)
			{
				rsa.Dispose();
			}
		}
	}
}
