using System;
using System.Security.Cryptography;

namespace pririvia
{
	/// <summary>
	/// Base class of the Poly1305 message authentication code (RFC 8439): a 32-byte one-time key,
	/// 16-byte blocks and a 16-byte tag.
	/// </summary>
	internal abstract class ebkaz : HashAlgorithm
	{
		/// <summary>
		/// Message of the exception thrown for a key that is not 32 bytes long.
		/// </summary>
		protected const string ssscf = "Key must be 32 bytes long.";

		/// <summary>
		/// Clamping masks of the low and high 64-bit halves of r.
		/// </summary>
		protected const ulong klmqt = 0x0FFFFFFC0FFFFFFFUL;
		protected const ulong lngxk = 0x0FFFFFFC0FFFFFFCUL;

		/// <summary>
		/// The lowest two 64-bit words of the prime 2^130 - 5.
		/// </summary>
		protected const ulong dwpuu = 0xFFFFFFFFFFFFFFFBUL;
		protected const ulong biscr = 0xFFFFFFFFFFFFFFFFUL;

		protected ebkaz()
		{
			this.HashSizeValue = 128;
		}

		/// <summary>
		/// Creates the implementation used on this platform.
		/// </summary>
		public static ebkaz vzyia()
		{
			return new Poly1305Managed();
		}

		/// <summary>
		/// Poly1305 processes 16-byte blocks.
		/// </summary>
		public override int InputBlockSize
		{
			get { return 16; }
		}

		/// <summary>
		/// Gets a value indicating whether the tag has already been computed.
		/// </summary>
		public abstract bool idyyp { get; }

		public abstract byte[] GetHash();

		public abstract void Reset();

		/// <summary>
		/// Sets a new 32-byte one-time key and starts a new tag.
		/// </summary>
		public void hlyvg(byte[] key)
		{
			this.ziwhr(key);
		}

		/// <summary>
		/// Adds data to the tag.
		/// </summary>
		public void Process(byte[] buffer, int offset, int count)
		{
			this.HashCore(buffer, offset, count);
		}

		/// <summary>
		/// Writes the 16-byte tag to <paramref name="output"/>.
		/// </summary>
		public void mdxgj(ArraySlice<byte> output)
		{
			this.mugoi(output);
		}

		protected abstract void ziwhr(ArraySlice<byte> key);

		protected abstract void snfom(ulong low, ulong high);

		protected abstract void abqix(byte[] array, int ibStart, int cbSize, bool final);

		protected abstract void mugoi(ArraySlice<byte> output);
	}
}
