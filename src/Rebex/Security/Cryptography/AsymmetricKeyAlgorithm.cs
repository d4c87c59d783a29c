/*
 * An asymmetric key of any supported algorithm: RSA, DSA, ECDSA and ECDH on the NIST, brainpool
 * and secp256k1 curves, X25519, Ed25519, ML-DSA and finite-field Diffie-Hellman. A key is made
 * by the first key factory that takes its algorithm name; the platform's own keys serve where no
 * earlier factory does. Key agreement returns the raw agreed secret, or derives key material
 * from it.
 */
using System;
using System.Security.Cryptography;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography.Pkcs;
using pririvia;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Asymmetric key algorithm: key generation and import, key agreement and signatures.
	/// </summary>
	public class AsymmetricKeyAlgorithm : IDisposable
	{
		private const string EcPublicKeyOid = "1.2.840.10045.2.1";

		private const string X25519Oid = "1.3.101.110";

		private const string Ed25519Oid = "1.3.101.112";

		private static readonly Func<string, IAsymmetricKeyAlgorithmAdapterInternal>[] factories = new Func<string, IAsymmetricKeyAlgorithmAdapterInternal>[]
		{
			Ed25519ManagedInternal.CreateOrNull,
			X25519KeyInternal.CreateOrNull,
			name => MLDsaSshKeyInternal.CreateOrNull(name, MLDsaSupport.GetMethods(name)),
			aynaf.ppqoa,
			xhzck.wwoln,
			PlatformAsymmetricKeyAlgorithmAdapter.CreateOrNull,
		};

		private IAsymmetricKeyInternal key;

		private bool publicOnly;

		/// <summary>
		/// Initializes a new instance with no key.
		/// </summary>
		public AsymmetricKeyAlgorithm()
		{
		}

		/// <summary>
		/// Gets the algorithm of the key.
		/// </summary>
		public AsymmetricKeyAlgorithmId Algorithm
		{
			get { return Key.AlgorithmId; }
		}

		/// <summary>
		/// Gets the key size in bits.
		/// </summary>
		public int KeySize
		{
			get { return Key.KeySize; }
		}

		/// <summary>
		/// Gets whether the key holds only the public part.
		/// </summary>
		public bool PublicOnly
		{
			get
			{
				EnsureKey();
				return publicOnly;
			}
		}

		/// <summary>
		/// Tells whether keys of the algorithm, with the curve or parameters OID and the key size
		/// (0 for any), can be made.
		/// </summary>
		public static bool IsSupported(AsymmetricKeyAlgorithmId algorithm, string parameters, int keySize)
		{
			return zkxmd(algorithm, parameters, keySize) == jluej.ifqqo;
		}

		internal static jluej zkxmd(AsymmetricKeyAlgorithmId algorithm, string parameters, int keySize)
		{
			if (algorithm == AsymmetricKeyAlgorithmId.DiffieHellman)
			{
				return (keySize <= DiffieHellmanManaged.fxxca()) ? jluej.ifqqo : jluej.xxohk;
			}
			string name = GetAlgorithmName(algorithm, parameters, keySize);
			if (name == null || FindFactory(name) == null)
			{
				return jluej.xxohk;
			}
			return jluej.ifqqo;
		}

		/// <summary>
		/// Tells whether key material can be derived with the TLS PRF, as the extended master
		/// secret needs. The key agreement here always can.
		/// </summary>
		internal static bool hxnjs()
		{
			return true;
		}

		/// <summary>
		/// Generates a new key of the algorithm on the curve with the given OID.
		/// </summary>
		public void GenerateKey(AsymmetricKeyAlgorithmId algorithm, string parameters)
		{
			ferki(algorithm, parameters, 0);
		}

		internal void ferki(AsymmetricKeyAlgorithmId algorithm, string parameters, int keySize)
		{
			if (algorithm == AsymmetricKeyAlgorithmId.DiffieHellman)
			{
				DiffieHellmanManaged dh = new DiffieHellmanManaged();
				dh.lckbz(keySize);
				SetKey(dh, false);
				return;
			}
			IAsymmetricKeyAlgorithmAdapterInternal factory = GetFactory(GetAlgorithmName(algorithm, parameters, keySize));
			SetKey(factory.CreateKey(), false);
		}

		/// <summary>
		/// Imports Diffie-Hellman parameters; a new private value is made when they have none.
		/// </summary>
		public void ImportKey(DiffieHellmanParameters parameters)
		{
			DiffieHellmanManaged dh = new DiffieHellmanManaged();
			try
			{
				dh.ImportParameters(parameters);
			}
			catch
			{
				dh.Dispose();
				throw;
			}
			SetKey(dh, false);
		}

		/// <summary>
		/// Imports a private key.
		/// </summary>
		public void ImportKey(PrivateKeyInfo privateKey)
		{
			if (privateKey == null)
			{
				throw new ArgumentNullException("privateKey");
			}
			SetKey(GetFactory(privateKey.rpqxd()).FromPrivateKeyInfo(privateKey), false);
		}

		/// <summary>
		/// Imports a public key.
		/// </summary>
		public void ImportKey(PublicKeyInfo publicKey)
		{
			if (publicKey == null)
			{
				throw new ArgumentNullException("publicKey");
			}
			SetKey(GetFactory(publicKey.ssqqg()).FromPublicKeyInfo(publicKey), true);
		}

		/// <summary>
		/// Gets the public key bytes sent to the other party: the point of an EC key, the
		/// u-coordinate of an X25519 key, the public value of a Diffie-Hellman key.
		/// </summary>
		internal byte[] ExportSubjectPublicKey()
		{
			DiffieHellman dh = Key as DiffieHellman;
			if (dh != null)
			{
				return dh.CreateKeyExchange();
			}
			return GetPublicKey().ToBytes();
		}

		/// <summary>
		/// Gets the public key.
		/// </summary>
		internal PublicKeyInfo GetPublicKey()
		{
			IKeyInfoProviderInternal provider = Key as IKeyInfoProviderInternal;
			if (provider == null)
			{
				throw new CryptographicException("Public key export is not supported by this algorithm.");
			}
			return provider.GetPublicKeyInfo();
		}

		/// <summary>
		/// Computes the raw secret agreed with the other party's public key bytes.
		/// </summary>
		internal byte[] dilvg(byte[] otherPublicKey)
		{
			DiffieHellman dh = Key as DiffieHellman;
			if (dh != null)
			{
				return dh.DecryptKeyExchange(otherPublicKey);
			}
			using (KeyMaterialDeriver deriver = GetKeyMaterialDeriver(otherPublicKey))
			{
				KeyDerivationParameters parameters = new KeyDerivationParameters();
				parameters.KeyDerivationFunction = "TRUNCATE";
				return deriver.DeriveKeyMaterial(parameters);
			}
		}

		/// <summary>
		/// Returns a deriver of key material agreed with the other party's public key bytes.
		/// </summary>
		internal KeyMaterialDeriver GetKeyMaterialDeriver(byte[] otherPublicKey)
		{
			IAsymmetricKeyInternal current = Key;
			DiffieHellman dh = current as DiffieHellman;
			if (dh != null)
			{
				return new RawSecretKeyMaterialDeriver(dh.DecryptKeyExchange(otherPublicKey));
			}
			hcnuw agreement = current as hcnuw;
			if (agreement == null)
			{
				throw new CryptographicException("Key agreement is not supported by this algorithm.");
			}
			return agreement.ergmi(otherPublicKey);
		}

		/// <summary>
		/// Signs a message: EdDSA and ML-DSA sign it whole, the others sign its hash.
		/// </summary>
		internal byte[] SignMessage(byte[] message, SignatureParameters parameters)
		{
			return GetSigner().SignHash(HashMessage(message, parameters), parameters);
		}

		/// <summary>
		/// Verifies a signature of a message.
		/// </summary>
		internal bool VerifyMessage(byte[] message, byte[] signature, SignatureParameters parameters)
		{
			return GetSigner().VerifyHash(HashMessage(message, parameters), signature, parameters);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				SetKey(null, false);
			}
		}

		private IAsymmetricKeyInternal Key
		{
			get
			{
				EnsureKey();
				return key;
			}
		}

		private void EnsureKey()
		{
			if (key == null)
			{
				throw new CryptographicException("Key not present.");
			}
		}

		private void SetKey(IAsymmetricKeyInternal newKey, bool isPublicOnly)
		{
			IDisposable old = key as IDisposable;
			key = newKey;
			publicOnly = isPublicOnly;
			if (old != null && !ReferenceEquals(old, newKey))
			{
				old.Dispose();
			}
		}

		private ISignerInternal GetSigner()
		{
			ISignerInternal signer = Key as ISignerInternal;
			if (signer == null)
			{
				throw new CryptographicException("Signatures are not supported by this algorithm.");
			}
			return signer;
		}

		private byte[] HashMessage(byte[] message, SignatureParameters parameters)
		{
			switch (Key.AlgorithmId)
			{
			case AsymmetricKeyAlgorithmId.EdDsa:
			case AsymmetricKeyAlgorithmId.MLDsa:
				return message;
			}
			if (parameters.HashAlgorithm == SignatureHashAlgorithm.MD5SHA1)
			{
				byte[] md5 = HashingAlgorithm.ComputeHash(HashingAlgorithmId.MD5, message);
				byte[] sha1 = HashingAlgorithm.ComputeHash(HashingAlgorithmId.SHA1, message);
				byte[] both = new byte[md5.Length + sha1.Length];
				Buffer.BlockCopy(md5, 0, both, 0, md5.Length);
				Buffer.BlockCopy(sha1, 0, both, md5.Length, sha1.Length);
				return both;
			}
			return HashingAlgorithm.ComputeHash(AlgorithmNames.GetHashingAlgorithmId(parameters.HashAlgorithm), message);
		}

		private static IAsymmetricKeyAlgorithmAdapterInternal GetFactory(string name)
		{
			IAsymmetricKeyAlgorithmAdapterInternal factory = (name != null) ? FindFactory(name) : null;
			if (factory == null)
			{
				throw new CryptographicException("Unsupported key algorithm" + ((name != null) ? " '" + name + "'." : "."));
			}
			return factory;
		}

		private static IAsymmetricKeyAlgorithmAdapterInternal FindFactory(string name)
		{
			foreach (Func<string, IAsymmetricKeyAlgorithmAdapterInternal> create in factories)
			{
				IAsymmetricKeyAlgorithmAdapterInternal factory = create(name);
				if (factory != null)
				{
					return factory;
				}
			}
			return null;
		}

		/// <summary>
		/// The algorithm name of the names table for the algorithm, the curve or parameters OID and
		/// the key size, or null when there is none.
		/// </summary>
		private static string GetAlgorithmName(AsymmetricKeyAlgorithmId algorithm, string parameters, int keySize)
		{
			AlgorithmIdentifier identifier;
			switch (algorithm)
			{
			case AsymmetricKeyAlgorithmId.RSA:
				identifier = AlgorithmIdentifier.FromOid(PublicKeyInfo.RsaOid);
				break;
			case AsymmetricKeyAlgorithmId.DSA:
				identifier = AlgorithmIdentifier.FromOid(PublicKeyInfo.DsaOid);
				break;
			case AsymmetricKeyAlgorithmId.ECDsa:
			case AsymmetricKeyAlgorithmId.ECDH:
				if (parameters == null)
				{
					return null;
				}
				if (parameters == X25519Oid || parameters == "curve25519")
				{
					return (algorithm == AsymmetricKeyAlgorithmId.ECDH) ? SshAlgorithmNames.nyobj : null;
				}
				identifier = AlgorithmIdentifier.Create(new ObjectIdentifier(EcPublicKeyOid), new ObjectIdentifier(parameters));
				break;
			case AsymmetricKeyAlgorithmId.EdDsa:
				if (parameters != null && parameters != Ed25519Oid)
				{
					return null;
				}
				identifier = AlgorithmIdentifier.FromOid(Ed25519Oid);
				break;
			case AsymmetricKeyAlgorithmId.MLDsa:
				if (parameters == null)
				{
					return null;
				}
				identifier = AlgorithmIdentifier.FromOid(parameters);
				break;
			default:
				return null;
			}
			try
			{
				return AsymmetricKeyAlgorithmNames.GetName(identifier, algorithm, keySize);
			}
			catch (CryptographicException)
			{
				return null;
			}
		}
	}
}
