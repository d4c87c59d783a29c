/*
 * Converts DSA and ECDSA signatures between the raw form, r and s as two big-endian halves of equal
 * length, and the DER form SEQUENCE { INTEGER r, INTEGER s }.
 */
using System;
using System.Formats.Asn1;
using System.Security.Cryptography;

namespace Rebex.Security.Cryptography
{
	internal static class DerSignatureConverter
	{
		/// <summary>
		/// The raw signature must be rawLength bytes long, e.g. 64 for P-256.
		/// </summary>
		public static byte[] Encode(byte[] signature, int rawLength)
		{
			if (signature == null)
			{
				throw new ArgumentNullException("signature");
			}
			if (signature.Length != rawLength)
			{
				throw new CryptographicException("Invalid signature length.");
			}
			int half = rawLength / 2;
			AsnWriter writer = new AsnWriter(AsnEncodingRules.DER);
			writer.PushSequence();
			writer.WriteInteger(new System.Numerics.BigInteger(signature.AsSpan(0, half), true, true));
			writer.WriteInteger(new System.Numerics.BigInteger(signature.AsSpan(half, half), true, true));
			writer.PopSequence();
			return writer.Encode();
		}

		/// <summary>
		/// Each value is left-padded with zeros to half of rawLength; a value that does not fit, a
		/// negative value or data after the sequence is refused.
		/// </summary>
		public static byte[] Decode(byte[] signature, int rawLength)
		{
			if (signature == null)
			{
				throw new ArgumentNullException("signature");
			}
			int half = rawLength / 2;
			byte[] result = new byte[rawLength];
			try
			{
				AsnReader reader = new AsnReader(signature, AsnEncodingRules.DER);
				AsnReader sequence = reader.ReadSequence();
				reader.ThrowIfNotEmpty();
				for (int i = 0; i < 2; i++)
				{
					System.Numerics.BigInteger value = sequence.ReadInteger();
					if (value.Sign < 0 || value.GetByteCount(true) > half)
					{
						throw new CryptographicException("Invalid signature.");
					}
					int length = value.GetByteCount(true);
					value.TryWriteBytes(result.AsSpan(i * half + half - length, length), out _, true, true);
				}
				sequence.ThrowIfNotEmpty();
			}
			catch (AsnContentException e)
			{
				throw new CryptographicException("Invalid signature.", e);
			}
			return result;
		}
	}
}
