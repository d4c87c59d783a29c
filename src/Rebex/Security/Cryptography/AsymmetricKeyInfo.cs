namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Algorithm and size of an asymmetric key.
	/// </summary>
	internal class AsymmetricKeyInfo
	{
		private readonly AsymmetricKeyAlgorithmId algorithm;

		private readonly int keySize;

		public AsymmetricKeyInfo(AsymmetricKeyAlgorithmId algorithm, int keySize)
		{
			this.algorithm = algorithm;
			this.keySize = keySize;
		}

		public AsymmetricKeyAlgorithmId Algorithm
		{
			get { return this.algorithm; }
		}

		/// <summary>
		/// Key size in bits.
		/// </summary>
		public int KeySize
		{
			get { return this.keySize; }
		}
	}
}
