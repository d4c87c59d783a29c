/*
 * An OCSP CertID: the hash algorithm, the hashes of the issuer's name and key, and the serial
 * number of the certificate. All four fields are required.
 */
using System.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace pririvia
{
	internal class gexpg : IAsnNode
	{
		private AlgorithmIdentifier hashAlgorithm;

		private hpkkf issuerNameHash;

		private hpkkf issuerKeyHash;

		private IAsnNode serialNumber;

		public gexpg()
		{
		}

		/// <summary>
		/// The serial number is the big-endian two's complement content of the INTEGER, as the
		/// certificate holds it.
		/// </summary>
		public gexpg(AlgorithmIdentifier hashAlgorithm, byte[] issuerNameHash, byte[] issuerKeyHash, byte[] serialNumber)
		{
			this.hashAlgorithm = hashAlgorithm;
			this.issuerNameHash = new hpkkf(issuerNameHash);
			this.issuerKeyHash = new hpkkf(issuerKeyHash);
			this.serialNumber = new RawAsnNode(AsnSerializer.Encapsulate(AsnType.nkdbr, serialNumber));
		}

		public void kqhzt(AsnType type, bool constructed, int index)
		{
			AsnSerializer.drxsh(AsnType.axsqx, type, constructed);
		}

		public IAsnNode dmwqb(AsnType type, bool constructed, int index)
		{
			switch (index)
			{
			case 0:
				return hashAlgorithm = new AlgorithmIdentifier();
			case 1:
				return issuerNameHash = new hpkkf();
			case 2:
				return issuerKeyHash = new hpkkf();
			case 3:
				return serialNumber = new qvmfl();
			}
			return null;
		}

		public void vlksc(byte[] buffer, int offset, int count)
		{
		}

		public void iekrt()
		{
			if (hashAlgorithm == null || issuerNameHash == null || issuerKeyHash == null || serialNumber == null)
			{
				throw new CryptographicException("Invalid CertID.");
			}
		}

		public void ryllp(DerWriter writer)
		{
			writer.paggj(new IAsnNode[] { hashAlgorithm, issuerNameHash, issuerKeyHash, serialNumber });
		}
	}
}
