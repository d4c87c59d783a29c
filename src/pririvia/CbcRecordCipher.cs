using System;
using System.Security.Cryptography;
using Rebex.Net;
using Rebex.Net.Tls13.CryptoProtocol;

namespace pririvia
{
	/// <summary>
	/// Base of the CBC record ciphers of TLS 1.0-1.2 (RFC 5246 6.2.3.2): an HMAC over the sequence number,
	/// the header and the plaintext, then CBC encryption of the plaintext, MAC and padding. TLS 1.0 chains
	/// the IV from the last ciphertext block; TLS 1.1 and later send a random IV before each record.
	/// </summary>
	internal abstract class CbcRecordCipher : qiyjm
	{
		protected readonly SymmetricAlgorithm cipher;
		protected readonly IncrementalHash mac;
		protected readonly int macLength;
		protected readonly int blockSize;
		protected readonly bool explicitIv;
		protected byte[] iv;
		protected long sequenceNumber;

		protected CbcRecordCipher(TlsCipher suite, byte[] key, byte[] iv, byte[] macKey)
		{
			this.cipher = suite.Cipher == TlsBulkCipherAlgorithm.TripleDES ? (SymmetricAlgorithm)TripleDES.Create() : Aes.Create();
			this.cipher.Key = key;
			this.mac = IncrementalHash.CreateHMAC(TlsPrf.GetHashName(GetMacHash(suite.MacAlgorithm)), macKey);
			this.macLength = suite.MacLength;
			this.blockSize = suite.BlockSize;
			this.explicitIv = suite.Protocol >= TlsProtocol.TLS11;
			this.iv = iv;
		}

		private static Rebex.Security.Certificates.SignatureHashAlgorithm GetMacHash(TlsMacAlgorithm mac)
		{
			switch (mac)
			{
				case TlsMacAlgorithm.MD5: return Rebex.Security.Certificates.SignatureHashAlgorithm.MD5;
				case TlsMacAlgorithm.SHA1: return Rebex.Security.Certificates.SignatureHashAlgorithm.SHA1;
				case TlsMacAlgorithm.SHA384: return Rebex.Security.Certificates.SignatureHashAlgorithm.SHA384;
				default: return Rebex.Security.Certificates.SignatureHashAlgorithm.SHA256;
			}
		}

		/// <summary>
		/// The MAC of the record whose header is at 0 and whose content of the given length is at the offset.
		/// </summary>
		protected byte[] ComputeMac(byte[] buffer, int offset, int length)
		{
			byte[] header = new byte[13];
			ByteUtil.zmlxu(header, 0, this.sequenceNumber++);
			Array.Copy(buffer, 0, header, 8, 3);
			header[11] = (byte)(length >> 8);
			header[12] = (byte)length;
			this.mac.AppendData(header);
			this.mac.AppendData(buffer, offset, length);
			return this.mac.GetHashAndReset();
		}

		public override void qqmlq()
		{
			this.cipher.Dispose();
			this.mac.Dispose();
		}
	}
}
