using System;
using System.Security.Cryptography;

namespace pririvia
{
	/// <summary>
	/// AES-GCM with a 16-byte tag over the platform's <see cref="AesGcm"/>: encrypts as
	/// <see cref="ppvms"/> and decrypts, checking the tag, as <see cref="djsmz"/>.
	/// </summary>
	internal sealed class AesGcmTransform : ppvms, djsmz
	{
		private readonly AesGcm aes;

		public AesGcmTransform(byte[] key)
		{
			this.aes = new AesGcm(key, 16);
		}

		/// <summary>
		/// Encrypts the input into the output, writes the tag and returns the ciphertext length.
		/// </summary>
		public int affdt(ArraySlice<byte> input, ArraySlice<byte> output, ArraySlice<byte> nonce, ArraySlice<byte> tag, ArraySlice<byte> additionalData)
		{
			this.aes.Encrypt(nonce.yrttp, Apart(input, output), output.yrttp, tag.yrttp, additionalData.yrttp);
			return input.Count;
		}

		/// <summary>
		/// Checks the tag, decrypts the input into the output and returns the plaintext length;
		/// a wrong tag throws.
		/// </summary>
		public int ixwkp(ArraySlice<byte> input, ArraySlice<byte> output, ArraySlice<byte> nonce, ArraySlice<byte> tag, ArraySlice<byte> additionalData)
		{
			this.aes.Decrypt(nonce.yrttp, Apart(input, output), tag.yrttp, output.yrttp, additionalData.yrttp);
			return input.Count;
		}

		/// <summary>
		/// The input, copied when the output overlaps it at a shift (the platform's cipher needs
		/// its input and output to be the same span or apart).
		/// </summary>
		private static ArraySegment<byte> Apart(ArraySlice<byte> input, ArraySlice<byte> output)
		{
			return input.yrttp.AsSpan().Overlaps(output.yrttp, out int shift) && shift != 0 ? input.ToArray() : input.yrttp;
		}

		public void Dispose()
		{
			this.aes.Dispose();
		}
	}
}
