using Rebex.Security.Cryptography;

namespace pririvia
{
	/// <summary>
	/// The settings an RSA encryption is made with: the padding, the OAEP hash and MGF1 hash, and
	/// the OAEP label, which may be null.
	/// </summary>
	internal class ucuop : ISignatureParameters
	{
		private readonly EncryptionPaddingScheme padding;

		private readonly HashingAlgorithmId hashAlgorithm;

		private readonly HashingAlgorithmId mgfHashAlgorithm;

		private readonly byte[] label;

		public ucuop(EncryptionPaddingScheme padding, HashingAlgorithmId hashAlgorithm, HashingAlgorithmId mgfHashAlgorithm, byte[] label)
		{
			this.padding = padding;
			this.hashAlgorithm = hashAlgorithm;
			this.mgfHashAlgorithm = mgfHashAlgorithm;
			this.label = label;
		}

		public EncryptionPaddingScheme panab
		{
			get { return padding; }
		}

		public HashingAlgorithmId fhtyp
		{
			get { return hashAlgorithm; }
		}

		public HashingAlgorithmId kioug
		{
			get { return mgfHashAlgorithm; }
		}

		public byte[] dbthy
		{
			get { return label; }
		}

		/// <summary>
		/// True for OAEP with a hash other than SHA-1 or SHA-2 (SHA-224 excepted), or with an MGF1
		/// hash that differs from it.
		/// </summary>
		public bool IsNotFipsApproved
		{
			get
			{
				if (padding != EncryptionPaddingScheme.Oaep)
				{
					return false;
				}
				switch (hashAlgorithm)
				{
				case HashingAlgorithmId.SHA1:
				case HashingAlgorithmId.SHA256:
				case HashingAlgorithmId.SHA384:
				case HashingAlgorithmId.SHA512:
					return mgfHashAlgorithm != hashAlgorithm;
				default:
					return true;
				}
			}
		}
	}
}
