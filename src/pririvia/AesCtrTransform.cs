using System;
using System.Security.Cryptography;

namespace pririvia
{
	/// <summary>
	/// AES in counter mode (RFC 4344): the 16-byte counter starts at the IV and grows by one,
	/// big-endian, for each block. Encryption and decryption are the same transform.
	/// </summary>
	internal sealed class AesCtrTransform : ICryptoTransform
	{
		private readonly Aes aes;

		private readonly ICryptoTransform encryptor;

		private readonly byte[] counter;

		private readonly byte[] keyStream;

		public AesCtrTransform(byte[] key, byte[] iv)
		{
			this.aes = Aes.Create();
			this.aes.Mode = CipherMode.ECB;
			this.aes.Padding = PaddingMode.None;
			this.aes.Key = key;
			this.encryptor = this.aes.CreateEncryptor();
			this.counter = (byte[])iv.Clone();
			this.keyStream = new byte[16];
		}

		public int InputBlockSize
		{
			get { return 16; }
		}

		public int OutputBlockSize
		{
			get { return 16; }
		}

		public bool CanTransformMultipleBlocks
		{
			get { return true; }
		}

		public bool CanReuseTransform
		{
			get { return false; }
		}

		public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
		{
			for (int done = 0; done < inputCount; done += 16)
			{
				this.encryptor.TransformBlock(this.counter, 0, 16, this.keyStream, 0);
				for (int i = 15; i >= 0 && ++this.counter[i] == 0; i--)
				{
				}

				int length = Math.Min(16, inputCount - done);
				for (int i = 0; i < length; i++)
					outputBuffer[outputOffset + done + i] = (byte)(inputBuffer[inputOffset + done + i] ^ this.keyStream[i]);
			}
			return inputCount;
		}

		public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
		{
			byte[] output = new byte[inputCount];
			this.TransformBlock(inputBuffer, inputOffset, inputCount, output, 0);
			return output;
		}

		public void Dispose()
		{
			this.encryptor.Dispose();
			this.aes.Dispose();
			Array.Clear(this.keyStream, 0, this.keyStream.Length);
		}
	}
}
