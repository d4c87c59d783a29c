/*
 * An algorithm identifier: an object identifier followed by optional parameters, kept as their
 * complete DER encoding. Parsing takes element 0 as the identifier and element 1 as the
 * parameters; writing emits the parameters only when there are some.
 */
using System;
using System.Formats.Asn1;
using System.Security.Cryptography;
using pririvia;

namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	/// Represents an ASN.1 AlgorithmIdentifier.
	/// </summary>
	public class AlgorithmIdentifier : IAsnNode
	{
		private yzeht algorithm;

		private RawAsnNode parameters;

		internal AlgorithmIdentifier()
		{
		}

		/// <summary>
		/// Creates an algorithm identifier without parameters.
		/// </summary>
		/// <param name="oid">Algorithm object identifier.</param>
		public AlgorithmIdentifier(ObjectIdentifier oid)
			: this(oid, null)
		{
		}

		/// <summary>
		/// Creates an algorithm identifier.
		/// </summary>
		/// <param name="oid">Algorithm object identifier.</param>
		/// <param name="parameters">DER encoding of the parameters, or null when there are none.</param>
		public AlgorithmIdentifier(ObjectIdentifier oid, byte[] parameters)
		{
			if ((object)oid == null)
			{
				throw new ArgumentNullException("oid");
			}
			algorithm = new yzeht(oid);
			if (parameters != null)
			{
				this.parameters = new RawAsnNode(parameters);
			}
		}

		/// <summary>
		/// Gets the algorithm object identifier.
		/// </summary>
		public ObjectIdentifier Oid
		{
			get { return algorithm.utxjm; }
		}

		/// <summary>
		/// DER encoding of the parameters, or null.
		/// </summary>
		internal byte[] Parameters
		{
			get
			{
				if (parameters == null)
				{
					return null;
				}
				return parameters.xrtrc;
			}
		}

		/// <summary>
		/// The key algorithm that the identifier names; an unknown one throws.
		/// </summary>
		internal AsymmetricKeyAlgorithmId uuhxz()
		{
			switch (Oid.Value)
			{
			case "1.2.840.113549.1.1.1":
				return AsymmetricKeyAlgorithmId.RSA;
			case "1.2.840.10040.4.1":
				return AsymmetricKeyAlgorithmId.DSA;
			case "1.2.840.113549.1.3.1":
				return AsymmetricKeyAlgorithmId.DiffieHellman;
			case "1.2.840.10045.2.1":
				return AsymmetricKeyAlgorithmId.ECDsa;
			case "1.3.101.110":
				return AsymmetricKeyAlgorithmId.ECDH;
			case "1.3.101.112":
				return AsymmetricKeyAlgorithmId.EdDsa;
			case "2.16.840.1.101.3.4.3.17":
			case "2.16.840.1.101.3.4.3.18":
			case "2.16.840.1.101.3.4.3.19":
				return AsymmetricKeyAlgorithmId.MLDsa;
			default:
				throw new CryptographicException("Unsupported key algorithm '" + Oid.Value + "'.");
			}
		}

		/// <summary>
		/// The parameters are the second identifier, e.g. a named curve. An EdDSA key names its own
		/// algorithm there, e.g. Create(1.3.101.112, 1.3.101.112), and gets no parameters.
		/// </summary>
		internal static AlgorithmIdentifier Create(ObjectIdentifier oid, ObjectIdentifier parametersOid)
		{
			if (oid.Equals(parametersOid))
			{
				return new AlgorithmIdentifier(oid);
			}
			AsnWriter writer = new AsnWriter(AsnEncodingRules.DER);
			writer.WriteObjectIdentifier(parametersOid.Value);
			return new AlgorithmIdentifier(oid, writer.Encode());
		}

		/// <summary>
		/// RSA gets NULL parameters, any other algorithm none.
		/// </summary>
		internal static AlgorithmIdentifier FromOid(string oid)
		{
			if (oid == "1.2.840.113549.1.1.1")
			{
				return new AlgorithmIdentifier(new ObjectIdentifier(oid), new hwmth().aqjkn());
			}
			return new AlgorithmIdentifier(new ObjectIdentifier(oid));
		}

		/// <summary>
		/// Knows the ML-DSA names mldsa44, mldsa65 and mldsa87.
		/// </summary>
		internal static AlgorithmIdentifier FromAlgorithmName(string name)
		{
			switch (name)
			{
			case "mldsa44":
				return FromOid("2.16.840.1.101.3.4.3.17");
			case "mldsa65":
				return FromOid("2.16.840.1.101.3.4.3.18");
			case "mldsa87":
				return FromOid("2.16.840.1.101.3.4.3.19");
			default:
				throw new CryptographicException("Unsupported algorithm '" + name + "'.");
			}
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
				algorithm = new yzeht();
				return algorithm;
			case 1:
				parameters = new RawAsnNode();
				return parameters;
			default:
				return null;
			}
		}

		void IAsnNode.vlksc(byte[] buffer, int offset, int count)
		{
		}

		void IAsnNode.iekrt()
		{
			if (algorithm == null)
			{
				throw new CryptographicException("Algorithm not found in AlgorithmIdentifier.");
			}
		}

		void IAsnNode.ryllp(DerWriter writer)
		{
			if (parameters == null)
			{
				writer.paggj(new IAsnNode[1] { algorithm });
			}
			else
			{
				writer.paggj(new IAsnNode[2] { algorithm, parameters });
			}
		}
	}
}
