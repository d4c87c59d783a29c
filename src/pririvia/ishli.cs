using System;
using Rebex.Net.Tls13;

namespace pririvia
{
	/// <summary>
	/// The additional data of a protected TLS 1.3 record (RFC 8446, section 5.2).
	/// </summary>
	internal static class ishli
	{
		/// <summary>
		/// Writes the record header of an encrypted record of the given length into the buffer:
		/// the content type, the legacy version 0x0303 and the length.
		/// </summary>
		public static AeadAdditionalData akerd(int encryptedRecordLength, ContentType contentType, SecureBuffer buffer)
		{
			if (buffer == null)
			{
				throw new ArgumentNullException("buffer");
			}
			if (encryptedRecordLength < 0 || encryptedRecordLength > ushort.MaxValue)
			{
				throw new ArgumentOutOfRangeException("encryptedRecordLength");
			}
			ArraySlice<byte> bytes = buffer.Bytes;
			byte[] array = bytes.Array;
			int offset = bytes.Offset;
			array[offset] = (byte)contentType;
			array[offset + 1] = 3;
			array[offset + 2] = 3;
			array[offset + 3] = (byte)(encryptedRecordLength >> 8);
			array[offset + 4] = (byte)encryptedRecordLength;
			return new AeadAdditionalData(bytes);
		}
	}
}
