using System;
using System.Security.Cryptography;

namespace pririvia
{
	/// <summary>
	/// Fills packet padding with random bytes.
	/// </summary>
	internal sealed class aippg : IDisposable
	{
		private RandomNumberGenerator generator;

		private aippg()
		{
			this.generator = RandomNumberGenerator.Create();
		}

		/// <summary>
		/// Creates a new random source.
		/// </summary>
		public static aippg uzsej()
		{
			return new aippg();
		}

		/// <summary>
		/// Fills <paramref name="count"/> bytes of <paramref name="buffer"/> at <paramref name="offset"/>.
		/// </summary>
		public void fvfqc(byte[] buffer, int offset, int count)
		{
			this.generator.GetBytes(buffer, offset, count);
		}

		public void Dispose()
		{
			this.generator.Dispose();
		}
	}
}
