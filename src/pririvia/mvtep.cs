using System;

namespace pririvia
{
	/// <summary>
	/// The per-record nonce of TLS 1.3 (RFC 8446, section 5.3).
	/// </summary>
	internal static class mvtep
	{
		/// <summary>
		/// Writes the nonce of the record with the sequence number into the nonce buffer: the IV
		/// XORed with the sequence number, left-padded with zeros to the IV length.
		/// </summary>
		public static void adifu(ArraySlice<byte> iv, ArraySlice<byte> nonce, ulong sequenceNumber)
		{
			int length = iv.Count;
			if (length < 8 || nonce.Count != length)
			{
				throw new ArgumentException("nonce");
			}
			iv.CopyTo(nonce);
			for (int i = 0; i < 8; i++)
			{
				int index = nonce.Offset + length - 1 - i;
				nonce.Array[index] ^= (byte)(sequenceNumber >> (8 * i));
			}
		}
	}
}
