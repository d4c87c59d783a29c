using System;
using Rebex.Net;
using Rebex.Security.Cryptography;

namespace pririvia
{
	/// <summary>
	/// Protects a record with MAC, padding and CBC encryption; the buffer needs room for the IV, the MAC
	/// and a block of padding after the plaintext.
	/// </summary>
	internal sealed class CbcRecordEncryptor : CbcRecordCipher
	{
		public CbcRecordEncryptor(TlsCipher suite, byte[] key, byte[] iv, byte[] macKey) : base(suite, key, iv, macKey)
		{
		}

		public override int yvkkq(byte[] buffer, int length)
		{
			int contentLength = length - 5;
			byte[] digest = this.ComputeMac(buffer, 5, contentLength);
			int padding = this.blockSize - (contentLength + this.macLength) % this.blockSize;
			byte[] plain = new byte[contentLength + this.macLength + padding];
			Array.Copy(buffer, 5, plain, 0, contentLength);
			digest.CopyTo(plain, contentLength);
			for (int i = contentLength + this.macLength; i < plain.Length; i++)
				plain[i] = (byte)(padding - 1);

			int offset = 5;
			if (this.explicitIv)
			{
				this.iv = CryptoHelper.GetRandomBytes(this.blockSize);
				this.iv.CopyTo(buffer, 5);
				offset += this.blockSize;
			}
			byte[] encrypted = this.cipher.EncryptCbc(plain, this.iv, System.Security.Cryptography.PaddingMode.None);
			encrypted.CopyTo(buffer, offset);
			if (!this.explicitIv)
				Array.Copy(encrypted, encrypted.Length - this.blockSize, this.iv, 0, this.blockSize);
			length = offset + encrypted.Length;
			buffer[3] = (byte)((length - 5) >> 8);
			buffer[4] = (byte)(length - 5);
			return length;
		}
	}
}
