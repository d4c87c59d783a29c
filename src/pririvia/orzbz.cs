namespace pririvia
{
	/// <summary>
	/// The sizes of a CNG key: the key size its blobs are made for (which with the key kind picks
	/// the blob magic) and the length CNG generates the key with, both in bits.
	/// </summary>
	internal struct orzbz
	{
		private readonly int blobKeySize;

		private readonly int keyLength;

		public orzbz(int blobKeySize, int keyLength)
		{
			this.blobKeySize = blobKeySize;
			this.keyLength = keyLength;
		}

		public int ijuyn
		{
			get { return blobKeySize; }
		}

		public int fyuxf
		{
			get { return keyLength; }
		}
	}
}
