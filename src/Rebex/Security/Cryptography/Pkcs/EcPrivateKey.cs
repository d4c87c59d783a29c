/*
 * RFC 5915 ECPrivateKey: version 1, the private scalar, and optionally the named curve under [0]
 * and the public point under [1].
 */
using System.Collections.Generic;
using System.Formats.Asn1;
using System.Security.Cryptography;
using pririvia;

namespace Rebex.Security.Cryptography.Pkcs
{
	internal class EcPrivateKey : IAsnNode
	{
		private qvmfl version;

		private hpkkf privateKey;

		private yzeht curve;

		private RawAsnNode publicKeyNode;

		private byte[] publicKey;

		public EcPrivateKey()
		{
		}

		/// <summary>
		/// The public key and the curve may be null and are then left out.
		/// </summary>
		public EcPrivateKey(byte[] publicKey, byte[] privateKey, ObjectIdentifier curveOid)
		{
			this.publicKey = publicKey;
			this.privateKey = new hpkkf(privateKey);
			if ((object)curveOid != null)
			{
				curve = new yzeht(curveOid);
			}
		}

		public byte[] PrivateKey
		{
			get { return privateKey.jegdb; }
		}

		/// <summary>
		/// The public point, or null.
		/// </summary>
		public byte[] PublicKey
		{
			get { return publicKey; }
		}

		/// <summary>
		/// The named curve, or null.
		/// </summary>
		public ObjectIdentifier CurveOid
		{
			get
			{
				if (curve == null)
				{
					return null;
				}
				return curve.utxjm;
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
				version = new qvmfl();
				return version;
			case 1:
				privateKey = new hpkkf();
				return privateKey;
			case 65536:
				curve = new yzeht();
				return new iuqaq(curve, 0);
			case 65537:
				publicKeyNode = new RawAsnNode();
				return new iuqaq(publicKeyNode, 1);
			default:
				return null;
			}
		}

		void IAsnNode.vlksc(byte[] buffer, int offset, int count)
		{
		}

		void IAsnNode.iekrt()
		{
			if (version == null || version.uxoyl() != 1 || privateKey == null)
			{
				throw new CryptographicException("Invalid ECPrivateKey.");
			}
			if (publicKeyNode != null)
			{
				publicKey = AsnDecoder.ReadBitString(publicKeyNode.xrtrc, AsnEncodingRules.BER, out _, out _);
				publicKeyNode = null;
			}
		}

		void IAsnNode.ryllp(DerWriter writer)
		{
			AsnWriter output = new AsnWriter(AsnEncodingRules.DER);
			output.WriteInteger(1);
			byte[] encodedVersion = output.Encode();
			List<IAsnNode> nodes = new List<IAsnNode>();
			nodes.Add(new RawAsnNode(encodedVersion));
			nodes.Add(privateKey);
			if (curve != null)
			{
				nodes.Add(new iuqaq(curve, 0));
			}
			if (publicKey != null)
			{
				output = new AsnWriter(AsnEncodingRules.DER);
				output.WriteBitString(publicKey);
				nodes.Add(new iuqaq(new RawAsnNode(output.Encode()), 1));
			}
			writer.bjjej(nodes);
		}
	}
}
