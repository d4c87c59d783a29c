/*
 * Guesses the layout of a private key blob from the outer sequence alone. Parsing records how many
 * children the sequence has and the tags of the first four, without reading into any of them.
 * TryDetect then maps that shape to a format value, a key algorithm and, in one case, an algorithm
 * id.
 */
namespace pririvia
{
	internal class PrivateKeyFormatDetector : IAsnNode
	{
		public static bool TryDetect(byte[] data, int length, out Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo.wklwp format, out Rebex.Security.Certificates.KeyAlgorithm keyAlgorithm, out string algorithmId)
		{
			PrivateKeyFormatDetector detector = new PrivateKeyFormatDetector();
			AsnSerializer.lzzby(detector, data, 0, length);
			// The out values get their defaults first, so a false result leaves format cvnhu,
			// Unsupported and null, unless a branch below has already changed them.
			algorithmId = null;
			keyAlgorithm = Rebex.Security.Certificates.KeyAlgorithm.Unsupported;
			format = Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo.wklwp.cvnhu;
			if (detector.elementCount == 0)
			{
				return false;
			}
			if (detector.elementTags[0] != AsnType.nkdbr)
			{
				if (detector.elementCount == 2)
				{
					if (detector.elementTags[1] == AsnType.terba)
					{
						format = Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo.wklwp.mmxya;
						keyAlgorithm = Rebex.Security.Certificates.KeyAlgorithm.Unsupported;
						return true;
					}
					if (detector.elementTags[1] == AsnType.qkpku)
					{
						format = Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo.wklwp.cvnhu;
						keyAlgorithm = Rebex.Security.Certificates.KeyAlgorithm.Unsupported;
						return true;
					}
				}
			}
			else if (detector.elementCount == 2)
			{
				if (detector.elementTags[0] == AsnType.nkdbr && detector.elementTags[1] == AsnType.nkdbr)
				{
					format = Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo.wklwp.vxfsd;
					keyAlgorithm = Rebex.Security.Certificates.KeyAlgorithm.RSA;
					return true;
				}
			}
			else if (detector.elementCount >= 3)
			{
				// This branch is reached only with a leading nkdbr. With three nkdbr tags in a
				// row, the child count decides the algorithm: 6 gives DSA and 9 or more gives RSA.
				// Counts of 3 to 5, 7 or 8 return false with format exulq and an empty algorithmId
				// already set.
				if (detector.elementTags[1] == AsnType.nkdbr)
				{
					if (detector.elementTags[2] != AsnType.nkdbr)
					{
						return false;
					}
					algorithmId = "";
					format = Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo.wklwp.exulq;
					if (detector.elementCount == 6)
					{
						keyAlgorithm = Rebex.Security.Certificates.KeyAlgorithm.DSA;
						return true;
					}
					if (detector.elementCount >= 9)
					{
						keyAlgorithm = Rebex.Security.Certificates.KeyAlgorithm.RSA;
						return true;
					}
				}
				else if (detector.elementTags[2] == AsnType.terba)
				{
					// Here the second tag is not nkdbr, so a terba third tag alone selects qisar.
					format = Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo.wklwp.qisar;
					keyAlgorithm = Rebex.Security.Certificates.KeyAlgorithm.Unsupported;
					return true;
				}
			}
			return false;
		}

		void IAsnNode.kqhzt(AsnType tag, bool constructed, int index)
		{
			AsnSerializer.drxsh(AsnType.axsqx, tag, constructed);
		}

		IAsnNode IAsnNode.dmwqb(AsnType tag, bool constructed, int index)
		{
			// elementCount ends as the highest index seen plus one, and tags past the fourth are
			// counted but not kept.
			elementCount = index + 1;
			if (index < 4)
			{
				elementTags[index] = tag;
			}
			// Returning null gives the parser no handler for the child, so its content is not
			// examined.
			return null;
		}

		void IAsnNode.vlksc(byte[] data, int offset, int count)
		{
		}

		void IAsnNode.iekrt()
		{
		}

		public void ryllp(DerWriter writer)
		{
		}

		private int elementCount;

		private AsnType[] elementTags = new AsnType[4];
	}
}
