/*
 * Pairs a digest algorithm identifier with digest bytes as a two-element ASN.1 sequence. It is
 * either built directly from an OID and bytes or filled while parsing through the IAsnNode callbacks,
 * then checked for both parts and written back in the same order.
 */
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace pririvia
{
	internal class DigestInfo : IAsnNode
	{
		public ObjectIdentifier DigestAlgorithmOid
		{
			get
			{
				return digestAlgorithm.Oid;
			}
		}

		public byte[] Digest
		{
			get
			{
				return digest.jegdb;
			}
		}

		public DigestInfo()
		{
		}

		public DigestInfo(ObjectIdentifier oid, byte[] digestValue)
		{
			digestAlgorithm = new AlgorithmIdentifier(oid, new hwmth().aqjkn());
			digest = new hpkkf(digestValue, false);
		}

		void IAsnNode.kqhzt(AsnType tag, bool constructed, int index)
		{
			AsnSerializer.drxsh(AsnType.axsqx, tag, constructed);
		}

		/// <summary>
		/// Children 0 and 1 each get a fresh holder, replacing any earlier one, and extra children
		/// get null.
		/// </summary>
		IAsnNode IAsnNode.dmwqb(AsnType tag, bool constructed, int index)
		{
			switch (index)
			{
			case 0:
				digestAlgorithm = new AlgorithmIdentifier();
				return digestAlgorithm;
			case 1:
				digest = new hpkkf();
				return digest;
			default:
				return null;
			}
		}

		void IAsnNode.vlksc(byte[] data, int offset, int count)
		{
		}

		/// <summary>
		/// Both parts must have been handed out as children, or parsing fails with a message naming
		/// the missing one.
		/// </summary>
		void IAsnNode.iekrt()
		{
			if (digestAlgorithm == null)
			{
				throw new System.Security.Cryptography.CryptographicException("Digest algorithm not found in DigestInfo.");
			}
			if (digest == null)
			{
				throw new System.Security.Cryptography.CryptographicException("Digest not found in DigestInfo.");
			}
		}

		public void ryllp(DerWriter writer)
		{
			writer.paggj(new IAsnNode[2] { digestAlgorithm, digest });
		}

		private AlgorithmIdentifier digestAlgorithm;

		private hpkkf digest;
	}
}
