using System;
using System.Security.Cryptography;
using Rebex.Net;

namespace pririvia
{
	/// <summary>
	/// Opens a CBC record: decrypts it, then checks the padding and the MAC together, refusing the record
	/// with bad_record_mac when either is wrong, and leaves the plaintext at offset 5.
	/// </summary>
	internal sealed class CbcRecordDecryptor : CbcRecordCipher
	{
		public CbcRecordDecryptor(TlsCipher suite, byte[] key, byte[] iv, byte[] macKey) : base(suite, key, iv, macKey)
		{
		}

		public override int yvkkq(byte[] buffer, int length)
		{
			int offset = 5;
			int encryptedLength = length - 5;
			if (this.explicitIv)
			{
				if (encryptedLength < this.blockSize)
					throw new TlsException(TlsAlertDescription.BadRecordMac, "Invalid record length.");
				Array.Copy(buffer, 5, this.iv, 0, this.blockSize);
				offset += this.blockSize;
				encryptedLength -= this.blockSize;
			}
			if (encryptedLength % this.blockSize != 0 || encryptedLength < Math.Max(this.blockSize, this.macLength + 1))
				throw new TlsException(TlsAlertDescription.BadRecordMac, "Invalid record length.");

			byte[] plain = this.cipher.DecryptCbc(new ReadOnlySpan<byte>(buffer, offset, encryptedLength), this.iv, PaddingMode.None);
			if (!this.explicitIv)
				Array.Copy(buffer, offset + encryptedLength - this.blockSize, this.iv, 0, this.blockSize);

			int padding = plain[plain.Length - 1];
			bool good = padding + 1 + this.macLength <= plain.Length;
			if (!good)
				padding = 0;
			for (int i = plain.Length - 1 - padding; i < plain.Length; i++)
				good &= plain[i] == padding;
			int contentLength = plain.Length - padding - 1 - this.macLength;

			Array.Copy(plain, 0, buffer, 5, contentLength);
			byte[] expected = this.ComputeMac(buffer, 5, contentLength);
			good &= CryptographicOperations.FixedTimeEquals(expected, new ReadOnlySpan<byte>(plain, contentLength, this.macLength));
			if (!good)
				throw new TlsException(TlsAlertDescription.BadRecordMac, "Record with a bad MAC or padding.");
			buffer[3] = (byte)(contentLength >> 8);
			buffer[4] = (byte)contentLength;
			return 5 + contentLength;
		}
	}
}
