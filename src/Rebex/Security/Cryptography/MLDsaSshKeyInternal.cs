/*
 * Adapts externally supplied ML-DSA routines, passed in as delegates, to the library's key
 * interfaces. CreateOrNull takes a Func<string, object> lookup: calling it with null must yield a
 * Type, whose assembly is registered, and calling it with each operation name yields the delegates
 * cast in MLDsaMethods. The algorithm name then fixes the expected public key and signature
 * lengths. Each MLDsaKey holds an opaque key object and forwards signing, verification and public
 * key export to those delegates. Any private key info is kept as it was built at import or
 * generation and returned unchanged.
 */
using System;
using System.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;
using pririvia;

namespace Rebex.Security.Cryptography
{
	internal class MLDsaSshKeyInternal : IAsymmetricKeyAlgorithmAdapterInternal
	{
		private readonly MLDsaMethods methods;
		private readonly string algorithm;
		private readonly int publicKeyLength;
		private readonly int signatureLength;

		private MLDsaSshKeyInternal(string algorithm, int publicKeyLength, int signatureLength, MLDsaMethods methods)
		{
			this.algorithm = algorithm;
			this.publicKeyLength = publicKeyLength;
			this.signatureLength = signatureLength;
			this.methods = methods;
		}

		IAsymmetricKeyInternal IAsymmetricKeyAlgorithmAdapterInternal.FromPrivateKeyInfo(PrivateKeyInfo privateKeyInfo)
		{
			// A stored seed takes precedence; only without one is the expanded private key
			// imported. The original PrivateKeyInfo is kept for export.
			byte[] seed = privateKeyInfo.GetPrivateSeed();
			object key = seed != null ? methods.ImportPrivateSeed(seed) : methods.ImportPrivateKey(privateKeyInfo.GetPrivateKey());
			return new MLDsaKey(algorithm, publicKeyLength, signatureLength, methods, key, privateKeyInfo);
		}

		IAsymmetricKeyInternal IAsymmetricKeyAlgorithmAdapterInternal.FromPublicKeyInfo(PublicKeyInfo publicKeyInfo)
		{
			// Public-only keys keep no PrivateKeyInfo, so exporting the private key from them
			// throws.
			object key = methods.ImportPublicKey(publicKeyInfo.ToBytes());
			return new MLDsaKey(algorithm, publicKeyLength, signatureLength, methods, key, null);
		}

		IAsymmetricKeyInternal IAsymmetricKeyAlgorithmAdapterInternal.CreateKey()
		{
			// Seed, expanded private key and public key are all exported right away, so
			// GetPrivateKeyInfo can later return them without calling the delegates.
			object key = methods.GenerateKey();
			var privateKeyInfo = new PrivateKeyInfo(
				new MlDsaPrivateKey(algorithm, methods.ExportPrivateSeed(key), methods.ExportPrivateKey(key)),
				methods.ExportPublicKey(key),
				AlgorithmIdentifier.FromAlgorithmName(algorithm));
			return new MLDsaKey(algorithm, publicKeyLength, signatureLength, methods, key, privateKeyInfo);
		}

		internal static IAsymmetricKeyAlgorithmAdapterInternal CreateOrNull(
			string algorithm,
			object target)
		{
			// Any other target type, or a lookup whose null key does not return a Type, yields
			// null rather than an exception.
			var source = target as Func<string, object>;
			if (source == null)
				return null;

			var check = source(null) as Type;
			if (check == null)
				return null;

			// Registration and the resolution of all ten delegates happen before the name is
			// checked. An unknown name therefore still registers the assembly, and still throws if
			// a delegate has the wrong type.
			CryptoHelper.RegisterReflectionTarget(check.Assembly);

			var methods = new MLDsaMethods(source);
			switch (algorithm)
			{
				// Lengths are in bytes, public key first and signature second. KeySize reports the
				// first times 8, e.g. 1312 · 8 = 10496 for mldsa44.
				case "mldsa44": return new MLDsaSshKeyInternal(algorithm, 1312, 2420, methods);
				case "mldsa65": return new MLDsaSshKeyInternal(algorithm, 1952, 3309, methods);
				case "mldsa87": return new MLDsaSshKeyInternal(algorithm, 2592, 4627, methods);
				default: return null;
			}
		}

		internal static bool IsSupported
		{
			get
			{
				return MLDsaSupport.IsAvailable();
			}
		}

		private class MLDsaMethods
		{
			public readonly Func<object> GenerateKey;
			public readonly Func<byte[], object> ImportPrivateSeed;
			public readonly Func<byte[], object> ImportPrivateKey;
			public readonly Func<byte[], object> ImportPublicKey;
			public readonly Func<object, byte[]> ExportPublicKey;
			public readonly Func<object, byte[]> ExportPrivateKey;
			public readonly Func<object, byte[]> ExportPrivateSeed;
			public readonly Func<object, byte[], byte[], byte[]> SignMessage;
			public readonly Func<object, byte[], byte[], byte[], bool> VerifyMessage;
			public readonly Action<object> Dispose;

			/// <summary>
			/// Each cast throws InvalidCastException if the lookup returns a delegate of another
			/// signature. A null result casts to null and fails only when that delegate is invoked.
			/// </summary>
			public MLDsaMethods(Func<string, object> source)
			{
				GenerateKey = (Func<object>)source("GenerateKey");
				ImportPrivateSeed = (Func<byte[], object>)source("ImportPrivateSeed");
				ImportPrivateKey = (Func<byte[], object>)source("ImportPrivateKey");
				ImportPublicKey = (Func<byte[], object>)source("ImportPublicKey");
				ExportPublicKey = (Func<object, byte[]>)source("ExportPublicKey");
				ExportPrivateKey = (Func<object, byte[]>)source("ExportPrivateKey");
				ExportPrivateSeed = (Func<object, byte[]>)source("ExportPrivateSeed");
				SignMessage = (Func<object, byte[], byte[], byte[]>)source("SignMessage");
				VerifyMessage = (Func<object, byte[], byte[], byte[], bool>)source("VerifyMessage");
				Dispose = (Action<object>)source("Dispose");
			}
		}

		private class MLDsaKey : IAsymmetricKeyInternal, IKeyInfoProviderInternal, ISignerInternal
		{
			private readonly MLDsaMethods methods;
			private readonly string algorithmName;
			private readonly int publicKeyLength;
			private readonly int signatureLength;
			private readonly object key;
			private readonly PrivateKeyInfo privateKeyInfo;

			public string AlgorithmName
			{
				get
				{
					return algorithmName;
				}
			}

			public AsymmetricKeyAlgorithmId AlgorithmId
			{
				get
				{
					return AsymmetricKeyAlgorithmId.MLDsa;
				}
			}

			public int KeySize
			{
				get
				{
					return publicKeyLength * 8;
				}
			}

			public MLDsaKey(string algorithmName, int publicKeyLength, int signatureLength, MLDsaMethods methods, object key, PrivateKeyInfo privateKeyInfo)
			{
				this.algorithmName = algorithmName;
				this.publicKeyLength = publicKeyLength;
				this.signatureLength = signatureLength;
				this.key = key;
				this.methods = methods;
				this.privateKeyInfo = privateKeyInfo;
			}

			public bool obvtf(SignatureParameters parameters)
			{
				return true;
			}

			public byte[] SignHash(byte[] value, SignatureParameters parameters)
			{
				// The value is passed as the whole message, with the context from the signature
				// parameters as the third argument.
				return methods.SignMessage(key, value, parameters.Context);
			}

			public bool VerifyHash(byte[] value, byte[] signature, SignatureParameters parameters)
			{
				// A signature of the wrong length is rejected without calling the delegate, e.g.
				// anything other than 3309 bytes for mldsa65.
				if (signature.Length != signatureLength)
				{
					return false;
				}

				return methods.VerifyMessage(key, value, signature, parameters.Context);
			}

			CspParameters IKeyInfoProviderInternal.GetCapiParameters()
			{
				return null;
			}

			PublicKeyInfo IKeyInfoProviderInternal.GetPublicKeyInfo()
			{
				// The public key is exported anew on every call; nothing is cached.
				byte[] publicKey = methods.ExportPublicKey(key);
				return new PublicKeyInfo(AlgorithmIdentifier.FromAlgorithmName(AlgorithmName), publicKey);
			}

			PrivateKeyInfo IKeyInfoProviderInternal.GetPrivateKeyInfo(bool includePublic)
			{
				if (privateKeyInfo == null)
				{
					throw new CryptographicException("Private key is not available.");
				}

				// Returns the same PrivateKeyInfo object every time; includePublic is not
				// consulted.
				return privateKeyInfo;
			}
		}
	}
}
