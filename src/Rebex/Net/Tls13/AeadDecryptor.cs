using System;
using System.Security.Cryptography;

namespace Rebex.Net.Tls13
{
	/// <summary>
	/// Decrypts with the AEAD algorithm of a TLS 1.3 cipher suite and checks the tag; data whose
	/// tag does not match is refused with a <see cref="CryptographicException"/>.
	/// </summary>
	internal sealed class AeadDecryptor : IDisposable
	{
		private readonly IDisposable cipher;
		private readonly int tagLength;

		public AeadDecryptor(StandardCipherSuite cipherSuite, pririvia.ArraySlice<byte> key)
		{
			cipher = AeadEncryptor.CreateCipher(cipherSuite, key, out tagLength);
		}

		/// <summary>
		/// Gets the length of the authentication tag in bytes.
		/// </summary>
		public int TagLength
		{
			get { return tagLength; }
		}

		/// <summary>
		/// Decrypts the encrypted data into data; returns the length of the data. The data and the
		/// encrypted data may be the same bytes.
		/// </summary>
		public int Decrypt(pririvia.ArraySlice<byte> data, pririvia.ArraySlice<byte> additionalData, pririvia.ArraySlice<byte> encryptedData, pririvia.ArraySlice<byte> iv, pririvia.ArraySlice<byte> tag)
		{
			if (data.Count < encryptedData.Count || tag.Count != tagLength)
				throw new CryptographicException("Invalid authentication tag length.");
			ReadOnlySpan<byte> nonce = AeadEncryptor.Span(iv);
			ReadOnlySpan<byte> ciphertext = AeadEncryptor.Span(encryptedData);
			Span<byte> plaintext = AeadEncryptor.Span(data).Slice(0, encryptedData.Count);
			ReadOnlySpan<byte> tagBytes = AeadEncryptor.Span(tag);
			ReadOnlySpan<byte> aad = AeadEncryptor.Span(additionalData);
			AesGcm gcm = cipher as AesGcm;
			if (gcm != null)
				gcm.Decrypt(nonce, ciphertext, tagBytes, plaintext, aad);
			else if (cipher is AesCcm)
				((AesCcm)cipher).Decrypt(nonce, ciphertext, tagBytes, plaintext, aad);
			else
				((ChaCha20Poly1305)cipher).Decrypt(nonce, ciphertext, tagBytes, plaintext, aad);
			return encryptedData.Count;
		}

		public void Dispose()
		{
			cipher.Dispose();
		}
	}
}
