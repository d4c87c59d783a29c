/*
 * An SSH private key read from a key file: an OpenSSH key ("openssh-key-v1") or a PKCS#8 key,
 * plain or encrypted under a password with PBES2 (PBKDF2 and AES-CBC). The key fields are read
 * through the SSH key blob formats into PKCS#8 key info, and the public key blob is kept beside it.
 */
using System;
using System.Formats.Asn1;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using pririvia;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;
using SshKeyFormats;

namespace Rebex.Net
{
	/// <summary>
	/// Represents an SSH private key.
	/// </summary>
	public class SshPrivateKey
	{
		private const string OpenSshMagic = "openssh-key-v1\0";

		private readonly PrivateKeyInfo privateKey;

		private readonly SshPublicKey publicKey;

		/// <summary>
		/// Loads the private key from a key file.
		/// </summary>
		/// <param name="path">Path to an OpenSSH or PKCS#8 private key file.</param>
		/// <param name="password">Password of an encrypted key, or null.</param>
		public SshPrivateKey(string path, string password)
			: this(File.ReadAllBytes(path), password)
		{
		}

		/// <summary>
		/// Loads the private key from the contents of a key file: PEM text or the DER of a PKCS#8 key.
		/// </summary>
		/// <param name="data">Contents of an OpenSSH or PKCS#8 private key file.</param>
		/// <param name="password">Password of an encrypted key, or null.</param>
		public SshPrivateKey(byte[] data, string password)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}

			string label = null;
			byte[] der = data;
			string text = Encoding.ASCII.GetString(data);
			PemFields pem;
			if (PemEncoding.TryFind(text, out pem))
			{
				label = text[pem.Label];
				der = Convert.FromBase64String(text[pem.Base64Data]);
			}

			try
			{
				switch (label)
				{
				case "OPENSSH PRIVATE KEY":
					this.privateKey = ReadOpenSshKey(der, out byte[] keyBlob);
					this.publicKey = new SshPublicKey(keyBlob);
					return;
				case "ENCRYPTED PRIVATE KEY":
					der = Decrypt(der, password);
					break;
				case null:
				case "PRIVATE KEY":
					break;
				default:
					throw new SshException(StringUtil.Format("Unsupported private key format '{0}'.", label));
				}

				this.privateKey = new PrivateKeyInfo();
				this.privateKey.btwho(der, null);
				this.publicKey = new SshPublicKey(CreatePublicKey(this.privateKey));
			}
			catch (SshException)
			{
				throw;
			}
			catch (Exception ex) when (ex is CryptographicException || ex is AsnContentException || ex is InvalidOperationException || ex is ArgumentException)
			{
				throw new SshException(label == "ENCRYPTED PRIVATE KEY" ? "Unable to decrypt the private key; the password may be wrong." : "Invalid private key.", ex);
			}
		}

		/// <summary>
		/// Gets the algorithm of the key.
		/// </summary>
		public SshHostKeyAlgorithm KeyAlgorithm
		{
			get
			{
				return this.publicKey.KeyAlgorithm;
			}
		}

		/// <summary>
		/// Gets the fingerprint of the public key.
		/// </summary>
		public SshFingerprint Fingerprint
		{
			get
			{
				return this.publicKey.Fingerprint;
			}
		}

		/// <summary>
		/// Gets the PKCS#8 key info of the private key.
		/// </summary>
		internal PrivateKeyInfo ggmcw
		{
			get
			{
				return this.privateKey;
			}
		}

		/// <summary>
		/// Returns the SSH public key blob of the key.
		/// </summary>
		public byte[] GetPublicKey()
		{
			return this.publicKey.GetPublicKey();
		}

		/// <summary>
		/// Reads the first key of an OpenSSH key file: its public blob, then the private section,
		/// whose two check numbers agree and whose key fields follow the key type.
		/// </summary>
		private static PrivateKeyInfo ReadOpenSshKey(byte[] data, out byte[] keyBlob)
		{
			SshDataBuffer file = new SshDataBuffer(data);
			if (Encoding.ASCII.GetString(file.ReadBytes(OpenSshMagic.Length)) != OpenSshMagic)
			{
				throw new SshException("Invalid OpenSSH private key.");
			}
			string cipher = file.ReadSsh2String();
			string kdf = file.ReadSsh2String();
			if (cipher != "none" || kdf != "none")
			{
				throw new SshException(StringUtil.Format("OpenSSH private keys encrypted with '{0}' and '{1}' are not supported.", cipher, kdf));
			}
			file.SkipBlob();
			if (file.ReadInt32() < 1)
			{
				throw new SshException("The OpenSSH key file holds no key.");
			}
			keyBlob = file.ReadBlob();

			SshDataBuffer section = new SshDataBuffer(file.ReadBlob());
			if (section.ReadInt32() != section.ReadInt32())
			{
				throw new SshException("Invalid OpenSSH private key.");
			}
			string keyType = section.ReadSsh2String();
			return GetFormat(SshPublicKey.nmrhr(keyType)).ReadPrivateKey(section, keyType);
		}

		/// <summary>
		/// Writes the public key blob of a PKCS#8 key through its SSH key format.
		/// </summary>
		private static byte[] CreatePublicKey(PrivateKeyInfo key)
		{
			string keyType;
			switch (key.KeyAlgorithm.uuhxz())
			{
			case AsymmetricKeyAlgorithmId.RSA:
				keyType = "ssh-rsa";
				break;
			case AsymmetricKeyAlgorithmId.DSA:
				keyType = "ssh-dss";
				break;
			case AsymmetricKeyAlgorithmId.EdDsa:
				keyType = "ssh-ed25519";
				break;
			case AsymmetricKeyAlgorithmId.ECDsa:
			case AsymmetricKeyAlgorithmId.ECDH:
				keyType = "ecdsa-sha2-" + AlgorithmNames.GetSshKeyType(key.KeyAlgorithm);
				break;
			default:
				throw new SshException("Unsupported private key algorithm.");
			}
			return GetFormat(SshPublicKey.nmrhr(keyType)).CreateKeyBlobs(key, keyType).PublicBlob;
		}

		private static IKeyBlobFormat GetFormat(SshHostKeyAlgorithm algorithm)
		{
			switch (algorithm)
			{
			case SshHostKeyAlgorithm.RSA:
				return new RsaKeyFormat();
			case SshHostKeyAlgorithm.DSS:
				return new DsaKeyFormat();
			case SshHostKeyAlgorithm.ECDsaNistP256:
			case SshHostKeyAlgorithm.ECDsaNistP384:
			case SshHostKeyAlgorithm.ECDsaNistP521:
				return new EcdsaKeyFormat();
			case SshHostKeyAlgorithm.ED25519:
				return new Ed25519KeyFormat();
			case SshHostKeyAlgorithm.MLDsa44:
			case SshHostKeyAlgorithm.MLDsa65:
			case SshHostKeyAlgorithm.MLDsa87:
				return new MLDsaKeyFormat();
			default:
				throw new SshException("Unsupported private key algorithm.");
			}
		}

		/// <summary>
		/// Decrypts an EncryptedPrivateKeyInfo (RFC 5958) protected with PBES2 (RFC 8018): the key
		/// comes from PBKDF2 over the UTF-8 password, and the key info is AES-CBC encrypted.
		/// </summary>
		private static byte[] Decrypt(byte[] data, string password)
		{
			if (password == null)
			{
				throw new SshException("The private key is encrypted; a password is needed.");
			}

			AsnReader info = new AsnReader(data, AsnEncodingRules.BER).ReadSequence();
			AlgorithmIdentifier scheme = new AlgorithmIdentifier();
			AsnSerializer.iyfpu(scheme, info.ReadEncodedValue().ToArray());
			byte[] encrypted = info.ReadOctetString();
			if (scheme.Oid != "1.2.840.113549.1.5.13")
			{
				throw new SshException(StringUtil.Format("Unsupported private key encryption '{0}'.", scheme.Oid));
			}
			Pbes2Parameters parameters = new Pbes2Parameters();
			AsnSerializer.iyfpu(parameters, scheme.Parameters);
			if (parameters.KeyDerivationAlgorithm.Oid != "1.2.840.113549.1.5.12")
			{
				throw new SshException(StringUtil.Format("Unsupported key derivation '{0}'.", parameters.KeyDerivationAlgorithm.Oid));
			}

			int keyLength;
			switch (parameters.EncryptionAlgorithm.Oid.Value)
			{
			case "2.16.840.1.101.3.4.1.2":
				keyLength = 16;
				break;
			case "2.16.840.1.101.3.4.1.22":
				keyLength = 24;
				break;
			case "2.16.840.1.101.3.4.1.42":
				keyLength = 32;
				break;
			default:
				throw new SshException(StringUtil.Format("Unsupported private key cipher '{0}'.", parameters.EncryptionAlgorithm.Oid));
			}
			byte[] iv = AsnDecoder.ReadOctetString(parameters.EncryptionAlgorithm.Parameters, AsnEncodingRules.BER, out _);

			// PBKDF2-params: salt, iteration count, optional key length and the PRF (HMAC-SHA1 by default).
			AsnReader kdf = new AsnReader(parameters.KeyDerivationAlgorithm.Parameters, AsnEncodingRules.BER).ReadSequence();
			byte[] salt = kdf.ReadOctetString();
			int iterations = (int)kdf.ReadInteger();
			if (kdf.HasData && kdf.PeekTag().HasSameClassAndValue(Asn1Tag.Integer))
			{
				kdf.ReadInteger();
			}
			HashingAlgorithmId prf = HashingAlgorithmId.SHA1;
			if (kdf.HasData)
			{
				switch (kdf.ReadSequence().ReadObjectIdentifier())
				{
				case "1.2.840.113549.2.7":
					break;
				case "1.2.840.113549.2.9":
					prf = HashingAlgorithmId.SHA256;
					break;
				case "1.2.840.113549.2.10":
					prf = HashingAlgorithmId.SHA384;
					break;
				case "1.2.840.113549.2.11":
					prf = HashingAlgorithmId.SHA512;
					break;
				default:
					throw new SshException("Unsupported key derivation hash.");
				}
			}

			byte[] key = new DeriveBytes2(new HashingAlgorithm(prf), Encoding.UTF8.GetBytes(password), salt, iterations).GetBytes(keyLength);
			using (Aes aes = Aes.Create())
			{
				aes.Key = key;
				return aes.DecryptCbc(encrypted, iv);
			}
		}
	}
}
