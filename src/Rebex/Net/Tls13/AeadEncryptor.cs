using System;
using System.Security.Cryptography;

namespace Rebex.Net.Tls13
{
	/// <summary>
	/// Encrypts with the AEAD algorithm of a TLS 1.3 cipher suite: AES-GCM, AES-CCM or ChaCha20-Poly1305.
	/// </summary>
	internal sealed class AeadEncryptor : IDisposable
	{
		private readonly IDisposable cipher;
		private readonly int tagLength;

		public AeadEncryptor(StandardCipherSuite cipherSuite, pririvia.ArraySlice<byte> key)
		{
			cipher = CreateCipher(cipherSuite, key, out tagLength);
		}

		/// <summary>
		/// Gets the length of the authentication tag in bytes.
		/// </summary>
		public int TagLength
		{
			get { return tagLength; }
		}

		/// <summary>
		/// Encrypts the data into encryptedData and writes the tag into tagSpace; returns the length
		/// of the encrypted data. The data and the encrypted data may be the same bytes.
		/// </summary>
		public int Encrypt(pririvia.ArraySlice<byte> data, pririvia.ArraySlice<byte> additionalData, pririvia.ArraySlice<byte> iv, pririvia.ArraySlice<byte> encryptedData, pririvia.ArraySlice<byte> tagSpace)
		{
			if (encryptedData.Count < data.Count || tagSpace.Count < tagLength)
				throw new ArgumentException("encryptedData");
			ReadOnlySpan<byte> nonce = Span(iv);
			ReadOnlySpan<byte> plaintext = Span(data);
			Span<byte> ciphertext = Span(encryptedData).Slice(0, data.Count);
			Span<byte> tag = Span(tagSpace).Slice(0, tagLength);
			ReadOnlySpan<byte> aad = Span(additionalData);
			AesGcm gcm = cipher as AesGcm;
			if (gcm != null)
				gcm.Encrypt(nonce, plaintext, ciphertext, tag, aad);
			else if (cipher is AesCcm)
				((AesCcm)cipher).Encrypt(nonce, plaintext, ciphertext, tag, aad);
			else
				((ChaCha20Poly1305)cipher).Encrypt(nonce, plaintext, ciphertext, tag, aad);
			return data.Count;
		}

		public void Dispose()
		{
			cipher.Dispose();
		}

		/// <summary>
		/// Makes the platform's cipher of the suite with the key.
		/// </summary>
		internal static IDisposable CreateCipher(StandardCipherSuite cipherSuite, pririvia.ArraySlice<byte> key, out int tagLength)
		{
			byte[] keyBytes = key.ToArray();
			tagLength = 16;
			switch (cipherSuite)
			{
				case StandardCipherSuite.TLS_AES_128_GCM_SHA256:
				case StandardCipherSuite.TLS_AES_256_GCM_SHA384:
					return new AesGcm(keyBytes, tagLength);
				case StandardCipherSuite.TLS_AES_128_CCM_SHA256:
					return new AesCcm(keyBytes);
				case StandardCipherSuite.TLS_AES_128_CCM_8_SHA256:
					tagLength = 8;
					return new AesCcm(keyBytes);
				case StandardCipherSuite.TLS_CHACHA20_POLY1305_SHA256:
					return new ChaCha20Poly1305(keyBytes);
				default:
					throw new NotSupportedException("Unsupported cipher suite.");
			}
		}

		internal static Span<byte> Span(pririvia.ArraySlice<byte> bytes)
		{
			bytes = bytes.tjirn();
			return new Span<byte>(bytes.Array, bytes.Offset, bytes.Count);
		}
	}
}
