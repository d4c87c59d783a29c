/*
 * An SSH public key read from its key blob (RFC 4253 section 6.6): a string naming the algorithm
 * followed by the algorithm's fields. The blob is kept as received; the algorithm, the key size
 * and the fingerprint are worked out from it.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using pririvia;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;

namespace Rebex.Net
{
	/// <summary>
	/// Represents an SSH public key.
	/// </summary>
	[Serializable]
	public class SshPublicKey
	{
		private readonly byte[] keyBlob;

		private readonly string keyAlgorithmId;

		private readonly SshHostKeyAlgorithm keyAlgorithm;

		private readonly int keySize;

		private readonly Certificate certificate;

		/// <summary>
		/// Reads the key from an SSH public key blob.
		/// </summary>
		public SshPublicKey(byte[] key)
		{
			if (key == null)
			{
				throw new ArgumentNullException("key");
			}
			this.keyBlob = (byte[])key.Clone();
			SshReader reader = new SshReader(this.keyBlob, 0, this.keyBlob.Length, Encoding.ASCII);
			this.keyAlgorithmId = reader.nrpal();
			this.keyAlgorithm = SshPublicKey.nmrhr(this.keyAlgorithmId);
			switch (this.keyAlgorithm)
			{
			case SshHostKeyAlgorithm.RSA:
				// ssh-rsa: e, then the modulus n.
				reader.kexvf();
				this.keySize = SshPublicKey.GetBitLength(reader.kexvf());
				break;
			case SshHostKeyAlgorithm.DSS:
				// ssh-dss: p, q, g, y; the size is that of the prime p.
				this.keySize = SshPublicKey.GetBitLength(reader.kexvf());
				break;
			case SshHostKeyAlgorithm.ECDsaNistP256:
			case SshHostKeyAlgorithm.ECDsaSecp256k1:
			case SshHostKeyAlgorithm.ED25519:
				this.keySize = 256;
				break;
			case SshHostKeyAlgorithm.ECDsaNistP384:
				this.keySize = 384;
				break;
			case SshHostKeyAlgorithm.ECDsaNistP521:
				this.keySize = 521;
				break;
			case SshHostKeyAlgorithm.MLDsa44:
			case SshHostKeyAlgorithm.MLDsa65:
			case SshHostKeyAlgorithm.MLDsa87:
				this.keySize = reader.kexvf().Length * 8;
				break;
			}
		}

		private SshPublicKey(byte[] keyBlob, string algorithmId, byte[] certificateData)
		{
			this.keyBlob = keyBlob;
			this.keyAlgorithmId = algorithmId;
			this.keyAlgorithm = SshHostKeyAlgorithm.Certificate;
			this.certificate = new Certificate(certificateData);
			using (X509Certificate2 cert = X509CertificateLoader.LoadCertificate(certificateData))
			{
				this.keySize = cert.PublicKey.GetRSAPublicKey()?.KeySize
					?? cert.PublicKey.GetDSAPublicKey()?.KeySize
					?? cert.PublicKey.GetECDsaPublicKey()?.KeySize
					?? 0;
			}
		}

		/// <summary>
		/// Gets the algorithm of the key.
		/// </summary>
		public SshHostKeyAlgorithm KeyAlgorithm
		{
			get
			{
				return this.keyAlgorithm;
			}
		}

		/// <summary>
		/// Gets the algorithm name the key blob starts with, such as "ssh-ed25519".
		/// </summary>
		public string KeyAlgorithmId
		{
			get
			{
				return this.keyAlgorithmId;
			}
		}

		/// <summary>
		/// Gets the key size in bits.
		/// </summary>
		public int KeySize
		{
			get
			{
				return this.keySize;
			}
		}

		/// <summary>
		/// Gets the fingerprint of the key blob.
		/// </summary>
		public SshFingerprint Fingerprint
		{
			get
			{
				return new SshFingerprint(this.keyBlob);
			}
		}

		/// <summary>
		/// Returns the SSH public key blob.
		/// </summary>
		public byte[] GetPublicKey()
		{
			return (byte[])this.keyBlob.Clone();
		}

		/// <summary>
		/// Returns the key blob to send with a signature made by the given algorithm. RSA keys keep
		/// their "ssh-rsa" blob for the rsa-sha2 signatures (RFC 8332), so this is the key blob for
		/// every algorithm of the key.
		/// </summary>
		internal byte[] epvbx(string algorithm)
		{
			return this.GetPublicKey();
		}

		/// <summary>
		/// Checks a signature blob (the algorithm name, then the signature) made over the data with
		/// the private key under the given signature algorithm.
		/// </summary>
		internal bool VerifySignature(string algorithm, byte[] data, byte[] signature)
		{
			SshReader blob = new SshReader(signature, 0, signature.Length, Encoding.ASCII);
			if (blob.nrpal() != algorithm || SshPublicKey.nmrhr(algorithm) != this.keyAlgorithm)
			{
				return false;
			}
			byte[] value = blob.kexvf();
			SshReader key = new SshReader(this.keyBlob, 0, this.keyBlob.Length, Encoding.ASCII);
			key.nrpal();
			switch (this.keyAlgorithm)
			{
			case SshHostKeyAlgorithm.RSA:
				RSAParameters rsaParameters = new RSAParameters();
				rsaParameters.Exponent = key.ReadMPInt(true);
				rsaParameters.Modulus = key.ReadMPInt(true);
				using (RSA rsa = RSA.Create(rsaParameters))
				{
					// A signature shorter than the modulus lost its leading zeros (RFC 8332 asks
					// for the padded form, older servers send it short).
					if (value.Length < rsaParameters.Modulus.Length)
					{
						byte[] padded = new byte[rsaParameters.Modulus.Length];
						value.CopyTo(padded, padded.Length - value.Length);
						value = padded;
					}
					HashAlgorithmName hash = algorithm == "rsa-sha2-256" ? HashAlgorithmName.SHA256 : algorithm == "rsa-sha2-512" ? HashAlgorithmName.SHA512 : HashAlgorithmName.SHA1;
					return rsa.VerifyData(data, value, hash, RSASignaturePadding.Pkcs1);
				}
			case SshHostKeyAlgorithm.DSS:
				DSAParameters dsaParameters = new DSAParameters();
				dsaParameters.P = key.ReadMPInt(true);
				dsaParameters.Q = key.ReadMPInt(true);
				dsaParameters.G = key.ReadMPInt(true);
				dsaParameters.Y = key.ReadMPInt(true);
				using (DSA dsa = DSA.Create(dsaParameters))
				{
					return dsa.VerifyData(data, value, HashAlgorithmName.SHA1);
				}
			case SshHostKeyAlgorithm.ECDsaNistP256:
			case SshHostKeyAlgorithm.ECDsaNistP384:
			case SshHostKeyAlgorithm.ECDsaNistP521:
				key.nrpal();
				byte[] point = key.kexvf();
				int size = (point.Length - 1) / 2;
				ECParameters ecParameters = new ECParameters();
				ecParameters.Curve = this.keySize == 256 ? ECCurve.NamedCurves.nistP256 : this.keySize == 384 ? ECCurve.NamedCurves.nistP384 : ECCurve.NamedCurves.nistP521;
				ecParameters.Q = new ECPoint { X = new ArraySegment<byte>(point, 1, size).ToArray(), Y = new ArraySegment<byte>(point, 1 + size, size).ToArray() };
				// The signature holds r and s as mpints; the verifier takes them side by side.
				SshReader pair = new SshReader(value, 0, value.Length, Encoding.ASCII);
				byte[] r = pair.ReadMPInt(true), s = pair.ReadMPInt(true);
				if (r.Length > size || s.Length > size)
				{
					return false;
				}
				byte[] rs = new byte[2 * size];
				r.CopyTo(rs, size - r.Length);
				s.CopyTo(rs, rs.Length - s.Length);
				using (ECDsa ecdsa = ECDsa.Create(ecParameters))
				{
					HashAlgorithmName hash = this.keySize == 256 ? HashAlgorithmName.SHA256 : this.keySize == 384 ? HashAlgorithmName.SHA384 : HashAlgorithmName.SHA512;
					return ecdsa.VerifyData(data, rs, hash);
				}
			case SshHostKeyAlgorithm.ED25519:
				ISignerInternal ed25519 = new Ed25519ManagedInternal(null, key.kexvf());
				return ed25519.VerifyHash(data, value, SignatureParameters.Create(SignatureHashAlgorithm.SHA512, AsymmetricKeyAlgorithmId.EdDsa));
			default:
				return false;
			}
		}

		/// <summary>
		/// Returns the X.509 certificate of an x509v3 key, or null for a plain key.
		/// </summary>
		public Certificate GetCertificate()
		{
			return this.certificate;
		}

		/// <summary>
		/// Reads an X.509 key blob sent under the given x509v3 algorithm name. The older
		/// x509v3-sign-* names send the DER certificate alone; the RFC 6187 names send the name,
		/// a certificate count and the certificates, the key's own certificate first, then OCSP
		/// responses. Returns null when the blob holds no readable certificate.
		/// </summary>
		internal static SshPublicKey uhssk(byte[] keyBlob, string algorithm)
		{
			byte[] certificateData = keyBlob;
			try
			{
				if (!algorithm.StartsWith("x509v3-sign-", StringComparison.Ordinal))
				{
					SshReader reader = new SshReader(keyBlob, 0, keyBlob.Length, Encoding.ASCII);
					if (reader.nrpal() != algorithm || reader.hbckj() < 1)
					{
						return null;
					}
					certificateData = reader.kexvf();
				}
				return new SshPublicKey((byte[])keyBlob.Clone(), algorithm, certificateData);
			}
			catch (InvalidOperationException)
			{
				return null;
			}
			catch (CertificateException)
			{
				return null;
			}
		}

		internal static SshPublicKey picgo(byte[] keyBlob)
		{
			return new SshPublicKey(keyBlob);
		}

		/// <summary>
		/// Maps a key or signature algorithm name to its kind; unknown names give None.
		/// </summary>
		internal static SshHostKeyAlgorithm nmrhr(string name)
		{
			if (name.StartsWith("x509v3-", StringComparison.Ordinal))
			{
				return SshHostKeyAlgorithm.Certificate;
			}
			switch (name)
			{
			case "ssh-rsa":
			case "rsa-sha2-256":
			case "rsa-sha2-512":
				return SshHostKeyAlgorithm.RSA;
			case "ssh-dss":
				return SshHostKeyAlgorithm.DSS;
			case "ecdsa-sha2-nistp256":
				return SshHostKeyAlgorithm.ECDsaNistP256;
			case "ecdsa-sha2-nistp384":
				return SshHostKeyAlgorithm.ECDsaNistP384;
			case "ecdsa-sha2-nistp521":
				return SshHostKeyAlgorithm.ECDsaNistP521;
			case "ecdsa-sha2-1.3.132.0.10":
				return SshHostKeyAlgorithm.ECDsaSecp256k1;
			case "ssh-ed25519":
				return SshHostKeyAlgorithm.ED25519;
			case "ssh-mldsa-44":
				return SshHostKeyAlgorithm.MLDsa44;
			case "ssh-mldsa-65":
				return SshHostKeyAlgorithm.MLDsa65;
			case "ssh-mldsa-87":
				return SshHostKeyAlgorithm.MLDsa87;
			default:
				return SshHostKeyAlgorithm.None;
			}
		}

		/// <summary>
		/// Bit length of an unsigned big-endian number stored as an mpint, leading zeros ignored.
		/// </summary>
		private static int GetBitLength(byte[] value)
		{
			int i = 0;
			while (i < value.Length && value[i] == 0)
			{
				i++;
			}
			if (i == value.Length)
			{
				return 0;
			}
			int bits = (value.Length - i - 1) * 8;
			for (int top = value[i]; top != 0; top >>= 1)
			{
				bits++;
			}
			return bits;
		}
	}
}
