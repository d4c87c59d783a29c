using System;

namespace pririvia
{
	/// <summary>
	/// The ChaCha20 stream cipher (RFC 8439). Each call of <see cref="fsefi"/> starts at a new
	/// 64-byte block, so the unused rest of a block's key stream is dropped.
	/// </summary>
	internal sealed class lgsss : IDisposable
	{
		private readonly uint[] state = new uint[16];

		private readonly uint[] working = new uint[16];

		private readonly byte[] keyStream = new byte[64];

		private lgsss(byte[] key)
		{
			if (key == null || key.Length != 32)
				throw new ArgumentException("Key must be 32 bytes long.", "key");

			this.state[0] = 0x61707865;
			this.state[1] = 0x3320646e;
			this.state[2] = 0x79622d32;
			this.state[3] = 0x6b206574;
			for (int i = 0; i < 8; i++)
				this.state[4 + i] = ReadUInt32(key, i * 4);
		}

		/// <summary>
		/// Creates a cipher with the given 32-byte key, 12-byte nonce and initial block counter.
		/// </summary>
		public static lgsss sumny(byte[] key, byte[] nonce, uint counter, aepyw variant)
		{
			if (variant != aepyw.xxmpb)
				throw new ArgumentOutOfRangeException("variant");

			lgsss cipher = new lgsss(key);
			cipher.mxwnj(nonce, counter);
			return cipher;
		}

		/// <summary>
		/// Sets a new 12-byte nonce and block counter.
		/// </summary>
		public void mxwnj(byte[] nonce, uint counter)
		{
			if (nonce == null || nonce.Length != 12)
				throw new ArgumentException("Nonce must be 12 bytes long.", "nonce");

			this.state[12] = counter;
			this.state[13] = ReadUInt32(nonce, 0);
			this.state[14] = ReadUInt32(nonce, 4);
			this.state[15] = ReadUInt32(nonce, 8);
		}

		/// <summary>
		/// Encrypts or decrypts <paramref name="count"/> bytes.
		/// </summary>
		public void fsefi(byte[] input, int inputOffset, int count, byte[] output, int outputOffset)
		{
			for (int done = 0; done < count; done += 64)
			{
				this.NextBlock();
				int length = Math.Min(64, count - done);
				for (int i = 0; i < length; i++)
					output[outputOffset + done + i] = (byte)(input[inputOffset + done + i] ^ this.keyStream[i]);
			}
		}

		private void NextBlock()
		{
			uint[] x = this.working;
			Array.Copy(this.state, x, 16);
			for (int i = 0; i < 10; i++)
			{
				QuarterRound(x, 0, 4, 8, 12);
				QuarterRound(x, 1, 5, 9, 13);
				QuarterRound(x, 2, 6, 10, 14);
				QuarterRound(x, 3, 7, 11, 15);
				QuarterRound(x, 0, 5, 10, 15);
				QuarterRound(x, 1, 6, 11, 12);
				QuarterRound(x, 2, 7, 8, 13);
				QuarterRound(x, 3, 4, 9, 14);
			}

			for (int i = 0; i < 16; i++)
			{
				uint value = x[i] + this.state[i];
				this.keyStream[i * 4] = (byte)value;
				this.keyStream[i * 4 + 1] = (byte)(value >> 8);
				this.keyStream[i * 4 + 2] = (byte)(value >> 16);
				this.keyStream[i * 4 + 3] = (byte)(value >> 24);
			}

			this.state[12]++;
		}

		private static void QuarterRound(uint[] x, int a, int b, int c, int d)
		{
			x[a] += x[b]; x[d] = RotateLeft(x[d] ^ x[a], 16);
			x[c] += x[d]; x[b] = RotateLeft(x[b] ^ x[c], 12);
			x[a] += x[b]; x[d] = RotateLeft(x[d] ^ x[a], 8);
			x[c] += x[d]; x[b] = RotateLeft(x[b] ^ x[c], 7);
		}

		private static uint RotateLeft(uint value, int count)
		{
			return (value << count) | (value >> (32 - count));
		}

		private static uint ReadUInt32(byte[] buffer, int offset)
		{
			return (uint)(buffer[offset] | buffer[offset + 1] << 8 | buffer[offset + 2] << 16 | buffer[offset + 3] << 24);
		}

		public void Dispose()
		{
			Array.Clear(this.state, 0, this.state.Length);
			Array.Clear(this.working, 0, this.working.Length);
			Array.Clear(this.keyStream, 0, this.keyStream.Length);
		}
	}
}
