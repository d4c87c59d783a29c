/*
 * SubjectPublicKeyInfo: the key algorithm and the public key bits. RSA and DSA keys can be built
 * from and turned back into their parameters; the bits hold RSAPublicKey for RSA and the public
 * value Y for DSA, whose domain parameters travel in the algorithm identifier.
 */
using System.Formats.Asn1;
using System.Security.Cryptography;
using pririvia;

namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	/// Represents an ASN.1 SubjectPublicKeyInfo.
	/// </summary>
	public class PublicKeyInfo : IAsnNode
	{
		internal const string RsaOid = "1.2.840.113549.1.1.1";

		internal const string DsaOid = "1.2.840.10040.4.1";

		private AlgorithmIdentifier algorithm;

		private RawAsnNode publicKeyNode;

		private byte[] publicKey;

		internal PublicKeyInfo()
		{
		}

		/// <summary>
		/// Creates a public key info from the algorithm and the public key bits.
		/// </summary>
		public PublicKeyInfo(AlgorithmIdentifier algorithm, byte[] publicKey)
		{
			this.algorithm = algorithm;
			this.publicKey = publicKey;
		}

		/// <summary>
		/// Creates an RSA public key info.
		/// </summary>
		public PublicKeyInfo(RSAParameters parameters)
			: this(AlgorithmIdentifier.FromOid(RsaOid), EncodeRsaPublicKey(parameters))
		{
		}

		/// <summary>
		/// Creates a DSA public key info.
		/// </summary>
		public PublicKeyInfo(DSAParameters parameters)
			: this(new AlgorithmIdentifier(new ObjectIdentifier(DsaOid), EncodeDssParameters(parameters)), EncodeInteger(parameters.Y))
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
		/// Returns the public key bits.
		/// </summary>
		public byte[] ToBytes()
		{
			return (byte[])publicKey.Clone();
		}

		/// <summary>
		/// Returns the DER encoding of the SubjectPublicKeyInfo.
		/// </summary>
		public byte[] Encode()
		{
			return DerWriter.xpitq(this);
		}

		/// <summary>
		/// Returns the RSA parameters of an RSA key.
		/// </summary>
		public RSAParameters GetRSAParameters()
		{
			if (algorithm.Oid != RsaOid)
			{
				throw new CryptographicException("Not an RSA key.");
			}
			AsnReader reader = new AsnReader(publicKey, AsnEncodingRules.DER).ReadSequence();
			RSAParameters parameters = new RSAParameters();
			parameters.Modulus = qvmfl.hahah(reader.ReadIntegerBytes().ToArray());
			parameters.Exponent = qvmfl.hahah(reader.ReadIntegerBytes().ToArray());
			return parameters;
		}

		/// <summary>
		/// Returns the DSA parameters of a DSA key.
		/// </summary>
		public DSAParameters GetDSAParameters()
		{
			if (algorithm.Oid != DsaOid || algorithm.Parameters == null)
			{
				throw new CryptographicException("Not a DSA key.");
			}
			DSAParameters parameters = DssParameters.Decode(algorithm.Parameters);
			parameters.Y = qvmfl.hahah(AsnDecoder.ReadIntegerBytes(publicKey, AsnEncodingRules.DER, out _).ToArray());
			return parameters;
		}

		/// <summary>
		/// The algorithm name that picks a key factory, e.g. "rsa-2048" or "ecdsa-sha2-nistp256".
		/// </summary>
		internal string ssqqg()
		{
			int keySize = 0;
			if (algorithm.Oid == RsaOid)
			{
				keySize = PrivateKeyInfo.BitLength(GetRSAParameters().Modulus);
			}
			else if (algorithm.Oid == DsaOid)
			{
				keySize = PrivateKeyInfo.BitLength(GetDSAParameters().P);
			}
			return AsymmetricKeyAlgorithmNames.GetName(algorithm, AsymmetricKeyAlgorithmId.ECDsa, keySize);
		}

		internal static byte[] EncodeRsaPublicKey(RSAParameters parameters)
		{
			AsnWriter writer = new AsnWriter(AsnEncodingRules.DER);
			writer.PushSequence();
			writer.WriteIntegerUnsigned(parameters.Modulus);
			writer.WriteIntegerUnsigned(parameters.Exponent);
			writer.PopSequence();
			return writer.Encode();
		}

		internal static byte[] EncodeDssParameters(DSAParameters parameters)
		{
			AsnWriter writer = new AsnWriter(AsnEncodingRules.DER);
			writer.PushSequence();
			writer.WriteIntegerUnsigned(parameters.P);
			writer.WriteIntegerUnsigned(parameters.Q);
			writer.WriteIntegerUnsigned(parameters.G);
			writer.PopSequence();
			return writer.Encode();
		}

		internal static byte[] EncodeInteger(byte[] value)
		{
			AsnWriter writer = new AsnWriter(AsnEncodingRules.DER);
			writer.WriteIntegerUnsigned(value);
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
				algorithm = new AlgorithmIdentifier();
				return algorithm;
			case 1:
				AsnSerializer.drxsh(AsnType.qkpku, type, constructed);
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
			if (algorithm == null || publicKeyNode == null)
			{
				throw new CryptographicException("Invalid SubjectPublicKeyInfo.");
			}
			try
			{
				publicKey = AsnDecoder.ReadBitString(publicKeyNode.xrtrc, AsnEncodingRules.BER, out _, out _);
			}
			catch (AsnContentException e)
			{
				throw new CryptographicException("Invalid SubjectPublicKeyInfo.", e);
			}
			publicKeyNode = null;
		}

		void IAsnNode.ryllp(DerWriter writer)
		{
			AsnWriter output = new AsnWriter(AsnEncodingRules.DER);
			output.WriteBitString(publicKey);
			writer.paggj(new IAsnNode[2] { algorithm, new RawAsnNode(output.Encode()) });
		}
	}
}
