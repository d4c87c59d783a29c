namespace pririvia
{
	/// <summary>
	/// Base of the GCM record ciphers: the 12-byte nonce is the 4-byte implicit salt followed by the
	/// 8 explicit bytes, and the 13 bytes of additional data are 8 sequence bytes plus the 5-byte header.
	/// </summary>
	internal abstract class gskvr : qiyjm
	{
		protected readonly byte[] dqqvp;

		protected readonly byte[] zphqt;

		[ommug]
		protected ArraySlice<byte> cynjw;

		[ommug]
		protected ArraySlice<byte> wbudh;

		protected gskvr(byte[] salt)
		{
			dqqvp = new byte[13];
			zphqt = new byte[12];
			System.Array.Copy(salt, 0, zphqt, 0, 4);
			cynjw = (ArraySlice<byte>)zphqt;
			wbudh = (ArraySlice<byte>)dqqvp;
		}
	}
}
