/*
 * Holds the two algorithm identifiers of PBES2 parameters, key derivation first and encryption
 * second, as a two-element ASN.1 sequence. Values come either from the constructor, which stores
 * them as given, or from parsing, where each child gets a fresh identifier. Parsing ends by
 * requiring both, and ryllp writes them in the same order.
 */
using Rebex;
using Rebex.Security;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace pririvia
{
	internal class Pbes2Parameters : IAsnNode
	{
		public AlgorithmIdentifier KeyDerivationAlgorithm
		{
			get
			{
				return keyDerivationAlgorithm;
			}
		}

		public AlgorithmIdentifier EncryptionAlgorithm
		{
			get
			{
				return encryptionAlgorithm;
			}
		}

		public Pbes2Parameters()
		{
		}

		public Pbes2Parameters(AlgorithmIdentifier keyDerivation, AlgorithmIdentifier encryption)
		{
			keyDerivationAlgorithm = keyDerivation;
			encryptionAlgorithm = encryption;
		}

		void IAsnNode.kqhzt(AsnType tag, bool constructed, int index)
		{
			AsnSerializer.drxsh(AsnType.axsqx, tag, constructed);
		}

		/// <summary>
		/// Indexes above 1 get null, so extra elements are given no handler.
		/// </summary>
		IAsnNode IAsnNode.dmwqb(AsnType tag, bool constructed, int index)
		{
			switch (index)
			{
			case 0:
				keyDerivationAlgorithm = new AlgorithmIdentifier();
				return keyDerivationAlgorithm;
			case 1:
				encryptionAlgorithm = new AlgorithmIdentifier();
				return encryptionAlgorithm;
			default:
				return null;
			}
		}

		void IAsnNode.vlksc(byte[] data, int offset, int count)
		{
		}

		/// <summary>
		/// Fails if either child never appeared in the parsed sequence, naming which one is
		/// missing.
		/// </summary>
		void IAsnNode.iekrt()
		{
			if (keyDerivationAlgorithm == null)
			{
				throw new System.Security.Cryptography.CryptographicException("Key derivation algorithm not found in PBES2Parameters.");
			}
			if (encryptionAlgorithm == null)
			{
				throw new System.Security.Cryptography.CryptographicException("Key encryption algorithm not found in PBES2Parameters.");
			}
		}

		void IAsnNode.ryllp(DerWriter writer)
		{
			writer.paggj(new IAsnNode[2] { keyDerivationAlgorithm, encryptionAlgorithm });
		}

		private AlgorithmIdentifier keyDerivationAlgorithm;

		private AlgorithmIdentifier encryptionAlgorithm;
	}
}
