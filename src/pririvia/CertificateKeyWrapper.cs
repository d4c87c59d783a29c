/*
 * Pairs a public-key algorithm with a private key: encryption, verification and public key info go
 * to the public half, while decryption, signing and private export go to the private half. For
 * some requests, decryption and signing go through a copy of the private key made by a factory,
 * created on first use and then cached. Also deletes a key container, described by copied CSP
 * settings, on dispose or finalization. Supplies `IAsnNode` nodes that receive parsed content through
 * kqhzt, dmwqb, vlksc and iekrt in that order, and write themselves out through ryllp.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace pririvia
{
	internal sealed class ftgjw : IAsymmetricKeyInternal, ISignerInternal, yjhbj, IKeyInfoProviderInternal, IDisposable
	{
		private readonly IAsymmetricKeyInternal publicKeyAlgorithm;

		private readonly AsymmetricKeyAlgorithmId algorithmId;

		private readonly AsymmetricKeyBase privateKey;

		/// <summary>
		/// Null until GetModernKey first succeeds, then reused for later calls and disposed with
		/// the other keys.
		/// </summary>
		private IAsymmetricKeyInternal modernKey;

		private bool disposed;

		public string AlgorithmName => publicKeyAlgorithm.AlgorithmName;

		public int KeySize => publicKeyAlgorithm.KeySize;

		public AsymmetricKeyAlgorithmId AlgorithmId => algorithmId;

		public ftgjw(IAsymmetricKeyInternal publicKeyAlgorithm, AsymmetricKeyBase privateKey)
		{
			if (publicKeyAlgorithm == null)
			{
				throw new ArgumentNullException("publicKeyAlgorithm");
			}
			if (privateKey == null)
			{
				throw new ArgumentNullException("privateKey");
			}
			this.publicKeyAlgorithm = publicKeyAlgorithm;
			algorithmId = publicKeyAlgorithm.AlgorithmId;
			this.privateKey = privateKey;
		}

		/// <summary>
		/// Always reports support whatever the parameters; xruzr throws later if the public key
		/// does not implement yjhbj.
		/// </summary>
		bool yjhbj.rutke(ucuop parameters)
		{
			return true;
		}

		byte[] yjhbj.xruzr(byte[] data, ucuop parameters)
		{
			yjhbj encryptor = publicKeyAlgorithm as yjhbj;
			if (encryptor == null)
			{
				throw new CryptographicException("Not supported for this key algorithm.");
			}
			return encryptor.xruzr(data, parameters);
		}

		byte[] yjhbj.Decrypt(byte[] data, ucuop parameters)
		{
			AsymmetricKeyBase key = privateKey;
			// The copied key is used only for padding lofqj.ururl with a hash other than SHA1 on
			// an njgja private key; for example, ururl with SHA256 goes to the copy, while ururl
			// with SHA1 goes straight to the private key. If no copy can be made, or it lacks
			// yjhbj, the private key is used too.
			if (parameters.panab == EncryptionPaddingScheme.Oaep && parameters.fhtyp != HashingAlgorithmId.SHA1 && privateKey is njgja)
			{
				yjhbj decryptor = GetModernKey() as yjhbj;
				if (decryptor != null)
				{
					return decryptor.Decrypt(data, parameters);
				}
			}
			return key.Decrypt(data, parameters);
		}

		bool ISignerInternal.obvtf(SignatureParameters parameters)
		{
			return true;
		}

		byte[] ISignerInternal.SignHash(byte[] hash, SignatureParameters parameters)
		{
			AsymmetricKeyBase key = privateKey;
			// Same fallback rule as decryption, but the only test is padding SignaturePadding.Pss on an
			// njgja private key; the hash is not checked.
			if (parameters.PaddingScheme == SignaturePadding.Pss && privateKey is njgja)
			{
				ISignerInternal signer = GetModernKey() as ISignerInternal;
				if (signer != null)
				{
					return signer.SignHash(hash, parameters);
				}
			}
			return key.SignHash(hash, parameters);
		}

		bool ISignerInternal.VerifyHash(byte[] hash, byte[] signature, SignatureParameters parameters)
		{
			ISignerInternal verifier = publicKeyAlgorithm as ISignerInternal;
			if (verifier == null)
			{
				throw new CryptographicException("Not supported for this key algorithm.");
			}
			return verifier.VerifyHash(hash, signature, parameters);
		}

		PublicKeyInfo IKeyInfoProviderInternal.GetPublicKeyInfo()
		{
			IKeyInfoProviderInternal keyInfoProvider = publicKeyAlgorithm as IKeyInfoProviderInternal;
			if (keyInfoProvider != null)
			{
				return keyInfoProvider.GetPublicKeyInfo();
			}
			throw new CryptographicException("Not supported for this key algorithm.");
		}

		PrivateKeyInfo IKeyInfoProviderInternal.GetPrivateKeyInfo(bool exportable)
		{
			return privateKey.GetPrivateKeyInfo(exportable);
		}

		System.Security.Cryptography.CspParameters IKeyInfoProviderInternal.GetCapiParameters()
		{
			return privateKey.GetCapiParameters();
		}

		/// <summary>
		/// When nothing is cached and CryptoHelper.IsBCryptSupported is false, it returns null. Otherwise it
		/// exports the private key, as exportable only when CryptoHelper.IsStrictFipsMode is false, and wraps
		/// any export failure. If aynaf.ppqoa finds no factory, it returns null without caching, so
		/// the next call exports again.
		/// </summary>
		private IAsymmetricKeyInternal GetModernKey()
		{
			IAsymmetricKeyInternal key = modernKey;
			if (key == null && CryptoHelper.IsBCryptSupported)
			{
				PrivateKeyInfo keyInfo;
				try
				{
					bool exportable = !CryptoHelper.IsStrictFipsMode;
					keyInfo = privateKey.GetPrivateKeyInfo(exportable);
				}
				catch (Exception innerException)
				{
					throw new CryptographicException("Unable to transfer private key to a modern provider.", innerException);
				}
				IAsymmetricKeyAlgorithmAdapterInternal factory = aynaf.ppqoa(keyInfo.rpqxd());
				if (factory == null)
				{
					return null;
				}
				modernKey = key = factory.FromPrivateKeyInfo(keyInfo);
			}
			return key;
		}

		public void Dispose()
		{
			// The flag makes repeated Dispose calls do nothing after the first.
			if (!disposed)
			{
				disposed = true;
				ArgumentChecks.mczso(privateKey);
				ArgumentChecks.mczso(modernKey);
				ArgumentChecks.mczso(publicKeyAlgorithm);
			}
		}
	}
	/// <summary>
	/// Copies the CSP settings when constructed, so later changes to the caller's CspParameters do
	/// not change which container is deleted.
	/// </summary>
	[tjodl("windows")]
	internal class jaybn : IDisposable
	{
		private readonly int providerType;

		private readonly string providerName;

		private readonly string keyContainerName;

		private readonly int keyNumber;

		private readonly CspProviderFlags flags;

		private bool deleteKey;

		public jaybn(System.Security.Cryptography.CspParameters parameters)
		{
			providerType = parameters.ProviderType;
			providerName = parameters.ProviderName;
			keyContainerName = parameters.KeyContainerName;
			keyNumber = parameters.KeyNumber;
			flags = parameters.Flags;
			deleteKey = true;
		}

		/// <summary>
		/// Passing false keeps the container; new instances default to deleting it.
		/// </summary>
		public void wqppk(bool value)
		{
			deleteKey = value;
		}

		~jaybn()
		{
			DeleteKey(false);
		}

		public void Dispose()
		{
			DeleteKey(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Dispose and the finalizer share this path and the disposing argument is not read. It
		/// rebuilds CspParameters from the stored fields and hands them to yjxjf.hzcvq with false.
		/// </summary>
		private void DeleteKey(bool disposing)
		{
			if (deleteKey)
			{
				yjxjf.hzcvq(new System.Security.Cryptography.CspParameters
				{
					ProviderType = providerType,
					ProviderName = providerName,
					KeyContainerName = keyContainerName,
					KeyNumber = keyNumber,
					Flags = flags
				}, false);
			}
		}
	}
}
