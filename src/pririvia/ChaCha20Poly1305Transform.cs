using System;
using System.Security.Cryptography;

namespace pririvia
{
	/// <summary>
	/// ChaCha20-Poly1305 (RFC 8439) over the platform's <see cref="ChaCha20Poly1305"/>: encrypts as
	/// <see cref="ppvms"/> and decrypts, checking the tag, as <see cref="djsmz"/>.
	/// </summary>
	internal sealed class ChaCha20Poly1305Transform : ppvms, djsmz
	{
		private readonly ChaCha20Poly1305 cipher;

		public ChaCha20Poly1305Transform(byte[] key)
		{
			this.cipher = new ChaCha20Poly1305(key);
		}

		public int affdt(ArraySlice<byte> input, ArraySlice<byte> output, ArraySlice<byte> nonce, ArraySlice<byte> tag, ArraySlice<byte> additionalData)
		{
			this.cipher.Encrypt(nonce.yrttp, input.yrttp, output.yrttp, tag.yrttp, additionalData.yrttp);
			return input.Count;
		}

		public int ixwkp(ArraySlice<byte> input, ArraySlice<byte> output, ArraySlice<byte> nonce, ArraySlice<byte> tag, ArraySlice<byte> additionalData)
		{
			this.cipher.Decrypt(nonce.yrttp, input.yrttp, tag.yrttp, output.yrttp, additionalData.yrttp);
			return input.Count;
		}

		public void Dispose()
		{
			this.cipher.Dispose();
		}
	}
}
