/*
 * PKCS#8 PrivateKeyInfo (RFC 5958 OneAsymmetricKey): version, key algorithm, the private key
 * OCTET STRING, optional attributes under [0] and an optional public key under [1]. Parsed keys
 * keep every part as read, so they are written back unchanged. The private key bytes hold
 * RSAPrivateKey for RSA, the INTEGER x for DSA, ECPrivateKey for EC keys, CurvePrivateKey for
 * EdDSA and the ML-DSA private key structure for ML-DSA.
 */
using System;
using System.Formats.Asn1;
using System.Security.Cryptography;
using pririvia;

namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	/// Represents a PKCS#8 private key info.
	/// </summary>
	public class PrivateKeyInfo : IAsnNode
	{
		internal enum wklwp
		{
			cvnhu,
			mmxya,
			vxfsd,
			exulq,
			qisar
		}

		private const string EcOid = "1.2.840.10045.2.1";

		private qvmfl version;

		private AlgorithmIdentifier algorithm;

		private hpkkf privateKey;

		private RawAsnNode attributes;

		private RawAsnNode publicKeyNode;

		private byte[] publicKey;

		private AsymmetricKeyAlgorithmId algorithmId;

		internal PrivateKeyInfo()
		{
		}

		/// <summary>
		/// publicKey may be null.
		/// </summary>
		internal PrivateKeyInfo(AlgorithmIdentifier algorithm, byte[] privateKey, byte[] publicKey, AsymmetricKeyAlgorithmId algorithmId)
		{
			this.algorithm = algorithm;
			this.privateKey = new hpkkf(privateKey);
			this.publicKey = publicKey;
			this.algorithmId = algorithmId;
		}

		internal PrivateKeyInfo(RSAParameters parameters)
			: this(AlgorithmIdentifier.FromOid(PublicKeyInfo.RsaOid), EncodeRsaPrivateKey(parameters), null, AsymmetricKeyAlgorithmId.RSA)
		{
		}

		internal PrivateKeyInfo(DSAParameters parameters)
			: this(new AlgorithmIdentifier(new ObjectIdentifier(PublicKeyInfo.DsaOid), PublicKeyInfo.EncodeDssParameters(parameters)), PublicKeyInfo.EncodeInteger(parameters.X), null, AsymmetricKeyAlgorithmId.DSA)
		{
		}

		internal PrivateKeyInfo(EcPrivateKey key, AsymmetricKeyAlgorithmId algorithmId)
			: this(AlgorithmIdentifier.Create(new ObjectIdentifier(EcOid), key.CurveOid), DerWriter.xpitq(key), null, algorithmId)
		{
		}

		internal PrivateKeyInfo(MlDsaPrivateKey key, byte[] publicKey, AlgorithmIdentifier algorithm)
			: this(algorithm, DerWriter.xpitq(key), publicKey, AsymmetricKeyAlgorithmId.MLDsa)
		{
		}

		/// <summary>
		/// Gets the key algorithm.
		/// </summary>
		public AlgorithmIdentifier KeyAlgorithm
		{
			get { return algorithm; }
		}

		/// <summary>
		/// Returns the DER encoding of the private key info.
		/// </summary>
		public byte[] Encode()
		{
			return DerWriter.xpitq(this);
		}

		/// <summary>
		/// The private key in the form key blobs use: seed and public key (64 bytes, or the seed
		/// alone without a public key) for EdDSA, the expanded key (else the seed) for ML-DSA, and
		/// the content of the private key OCTET STRING for the others.
		/// </summary>
		internal byte[] GetRawPrivateKey()
		{
			switch (algorithmId)
			{
			case AsymmetricKeyAlgorithmId.EdDsa:
				byte[] seed = GetPrivateSeed();
				PublicKeyInfo publicKeyInfo = GetPublicKey();
				if (publicKeyInfo == null)
				{
					return seed;
				}
				byte[] result = new byte[64];
				seed.CopyTo(result, 0);
				publicKeyInfo.ToBytes().CopyTo(result, 32);
				return result;
			case AsymmetricKeyAlgorithmId.MLDsa:
				MlDsaPrivateKey key = GetMlDsaKey();
				return key.ExpandedKey ?? key.Seed;
			default:
				return privateKey.jegdb;
			}
		}

		/// <summary>
		/// The content of the OCTET STRING that the private key bytes encode, as in RFC 8410 keys.
		/// </summary>
		internal byte[] ejred()
		{
			return AsnDecoder.ReadOctetString(privateKey.jegdb, AsnEncodingRules.DER, out _);
		}

		/// <summary>
		/// Reads an encoded private key info into this empty one; the key algorithm, when given,
		/// replaces the one its identifier tells.
		/// </summary>
		internal void btwho(byte[] encoded, AsymmetricKeyAlgorithmId? algorithmId)
		{
			AsnSerializer.iyfpu(this, encoded);
			if (algorithmId.HasValue)
			{
				dlqwu(algorithmId.Value);
			}
		}

		/// <summary>
		/// Sets the key algorithm, e.g. ECDH for an EC key whose identifier does not tell.
		/// </summary>
		internal void dlqwu(AsymmetricKeyAlgorithmId algorithmId)
		{
			this.algorithmId = algorithmId;
		}

		/// <summary>
		/// The 32-byte seed of an EdDSA or ML-DSA key, or null when the key holds none.
		/// </summary>
		internal byte[] GetPrivateSeed()
		{
			switch (algorithmId)
			{
			case AsymmetricKeyAlgorithmId.EdDsa:
				byte[] key = privateKey.jegdb;
				if (key.Length != 32 && key.Length != 64)
				{
					key = ejred();
				}
				if (key.Length == 64)
				{
					Array.Resize(ref key, 32);
				}
				return key;
			case AsymmetricKeyAlgorithmId.MLDsa:
				return GetMlDsaKey().Seed;
			default:
				return null;
			}
		}

		/// <summary>
		/// The expanded private key of an ML-DSA key (or null), else the raw private key.
		/// </summary>
		internal byte[] GetPrivateKey()
		{
			if (algorithmId == AsymmetricKeyAlgorithmId.MLDsa)
			{
				return GetMlDsaKey().ExpandedKey;
			}
			return privateKey.jegdb;
		}

		/// <summary>
		/// The public key from [1], for an EC key from the ECPrivateKey, or for an EdDSA key held as
		/// 64 bytes from their second half; null when there is none.
		/// </summary>
		internal PublicKeyInfo GetPublicKey()
		{
			byte[] key = publicKey;
			if (key == null && algorithmId == AsymmetricKeyAlgorithmId.EdDsa && privateKey.qsjjo == 64)
			{
				key = new byte[32];
				Array.Copy(privateKey.jegdb, 32, key, 0, 32);
			}
			if (key == null && algorithm.Oid == EcOid)
			{
				EcPrivateKey ecKey = new EcPrivateKey();
				AsnSerializer.iyfpu(ecKey, privateKey.jegdb);
				key = ecKey.PublicKey;
			}
			if (key == null)
			{
				return null;
			}
			return new PublicKeyInfo(algorithm, key);
		}

		internal RSAParameters GetRSAParameters()
		{
			if (algorithmId != AsymmetricKeyAlgorithmId.RSA)
			{
				throw new CryptographicException("Not an RSA key.");
			}
			try
			{
				AsnReader reader = new AsnReader(privateKey.jegdb, AsnEncodingRules.BER).ReadSequence();
				reader.ReadInteger();
				RSAParameters parameters = new RSAParameters();
				parameters.Modulus = ReadUnsigned(reader);
				parameters.Exponent = ReadUnsigned(reader);
				parameters.D = ReadUnsigned(reader);
				parameters.P = ReadUnsigned(reader);
				parameters.Q = ReadUnsigned(reader);
				parameters.DP = ReadUnsigned(reader);
				parameters.DQ = ReadUnsigned(reader);
				parameters.InverseQ = ReadUnsigned(reader);
				return parameters;
			}
			catch (AsnContentException e)
			{
				throw new CryptographicException("Invalid RSA private key.", e);
			}
		}

		/// <summary>
		/// Y is computed from X when the key info holds no public key.
		/// </summary>
		internal DSAParameters GetDSAParameters()
		{
			if (algorithmId != AsymmetricKeyAlgorithmId.DSA || algorithm.Parameters == null)
			{
				throw new CryptographicException("Not a DSA key.");
			}
			DSAParameters parameters = DssParameters.Decode(algorithm.Parameters);
			parameters.X = qvmfl.hahah(AsnDecoder.ReadIntegerBytes(privateKey.jegdb, AsnEncodingRules.DER, out _).ToArray());
			if (publicKey != null)
			{
				parameters.Y = qvmfl.hahah(AsnDecoder.ReadIntegerBytes(publicKey, AsnEncodingRules.DER, out _).ToArray());
			}
			else
			{
				System.Numerics.BigInteger y = System.Numerics.BigInteger.ModPow(ToNumber(parameters.G), ToNumber(parameters.X), ToNumber(parameters.P));
				parameters.Y = y.ToByteArray(true, true);
			}
			return parameters;
		}

		/// <summary>
		/// The algorithm name that picks a key factory, e.g. "rsa-2048" or "ecdsa-sha2-nistp256".
		/// </summary>
		internal string rpqxd()
		{
			int keySize = 0;
			if (algorithmId == AsymmetricKeyAlgorithmId.RSA)
			{
				keySize = BitLength(GetRSAParameters().Modulus);
			}
			else if (algorithmId == AsymmetricKeyAlgorithmId.DSA)
			{
				keySize = BitLength(GetDSAParameters().P);
			}
			return AsymmetricKeyAlgorithmNames.GetName(algorithm, algorithmId, keySize);
		}

		internal static int BitLength(byte[] value)
		{
			return (int)ToNumber(value).GetBitLength();
		}

		private MlDsaPrivateKey GetMlDsaKey()
		{
			MlDsaPrivateKey key = new MlDsaPrivateKey();
			AsnSerializer.iyfpu(key, privateKey.jegdb);
			return key;
		}

		private static byte[] ReadUnsigned(AsnReader reader)
		{
			return qvmfl.hahah(reader.ReadIntegerBytes().ToArray());
		}

		private static System.Numerics.BigInteger ToNumber(byte[] value)
		{
			return new System.Numerics.BigInteger(value, true, true);
		}

		/// <summary>
		/// DP and DQ are computed from D when they are missing, as in keys read from SSH.
		/// </summary>
		private static byte[] EncodeRsaPrivateKey(RSAParameters parameters)
		{
			System.Numerics.BigInteger d = ToNumber(parameters.D);
			byte[] dp = parameters.DP ?? (d % (ToNumber(parameters.P) - 1)).ToByteArray(true, true);
			byte[] dq = parameters.DQ ?? (d % (ToNumber(parameters.Q) - 1)).ToByteArray(true, true);
			AsnWriter writer = new AsnWriter(AsnEncodingRules.DER);
			writer.PushSequence();
			writer.WriteInteger(0);
			writer.WriteInteger(ToNumber(parameters.Modulus));
			writer.WriteInteger(ToNumber(parameters.Exponent));
			writer.WriteInteger(ToNumber(parameters.D));
			writer.WriteInteger(ToNumber(parameters.P));
			writer.WriteInteger(ToNumber(parameters.Q));
			writer.WriteInteger(ToNumber(dp));
			writer.WriteInteger(ToNumber(dq));
			writer.WriteInteger(ToNumber(parameters.InverseQ));
			writer.PopSequence();
			return writer.Encode();
		}

		void IAsnNode.kqhzt(AsnType type, bool constructed, int index)
		{
			AsnSerializer.drxsh(AsnType.axsqx, type, constructed);
		}

		IAsnNode IAsnNode.dmwqb(AsnType type, bool constructed, int index)
		{
			switch (index)
			{
			case 0:
				version = new qvmfl();
				return version;
			case 1:
				algorithm = new AlgorithmIdentifier();
				return algorithm;
			case 2:
				privateKey = new hpkkf();
				return privateKey;
			case 65536:
				attributes = new RawAsnNode();
				return attributes;
			case 65537:
				publicKeyNode = new RawAsnNode();
				return publicKeyNode;
			default:
				return null;
			}
		}

		void IAsnNode.vlksc(byte[] buffer, int offset, int count)
		{
		}

		void IAsnNode.iekrt()
		{
			if (version == null || algorithm == null || privateKey == null)
			{
				throw new CryptographicException("Invalid PrivateKeyInfo.");
			}
			if (publicKeyNode != null)
			{
				publicKey = AsnDecoder.ReadBitString(publicKeyNode.xrtrc, AsnEncodingRules.BER, out _, out _, new Asn1Tag(TagClass.ContextSpecific, 1));
				publicKeyNode = null;
			}
			algorithmId = algorithm.uuhxz();
		}

		/// <summary>
		/// Built keys get version 1 when they carry a public key, else 0.
		/// </summary>
		void IAsnNode.ryllp(DerWriter writer)
		{
			AsnWriter output = new AsnWriter(AsnEncodingRules.DER);
			output.WriteInteger((version != null) ? version.uxoyl() : ((publicKey != null) ? 1 : 0));
			System.Collections.Generic.List<IAsnNode> nodes = new System.Collections.Generic.List<IAsnNode>();
			nodes.Add(new RawAsnNode(output.Encode()));
			nodes.Add(algorithm);
			nodes.Add(privateKey);
			if (attributes != null)
			{
				nodes.Add(attributes);
			}
			if (publicKey != null)
			{
				output = new AsnWriter(AsnEncodingRules.DER);
				output.WriteBitString(publicKey, 0, new Asn1Tag(TagClass.ContextSpecific, 1));
				nodes.Add(new RawAsnNode(output.Encode()));
			}
			writer.bjjej(nodes);
		}
	}
}
