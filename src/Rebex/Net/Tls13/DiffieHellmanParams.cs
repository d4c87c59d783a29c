using System;

namespace Rebex.Net.Tls13
{
	/// <summary>
	/// The size of a finite field Diffie-Hellman group.
	/// </summary>
	internal sealed class DiffieHellmanParams : IEquatable<DiffieHellmanParams>
	{
		private readonly int numberOfBits;

		public DiffieHellmanParams(int numberOfBits)
		{
			if (numberOfBits <= 0 || numberOfBits % 8 != 0)
				throw new ArgumentOutOfRangeException("numberOfBits");
			this.numberOfBits = numberOfBits;
		}

		/// <summary>
		/// Gets the length of the prime in bits.
		/// </summary>
		public int NumberOfBits
		{
			get { return numberOfBits; }
		}

		/// <summary>
		/// Gets the length of the prime, and so of the public values and the shared secret, in bytes.
		/// </summary>
		public int NumberOfBytes
		{
			get { return numberOfBits / 8; }
		}

		public bool Equals(DiffieHellmanParams other)
		{
			return other != null && numberOfBits == other.numberOfBits;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as DiffieHellmanParams);
		}

		public override int GetHashCode()
		{
			return numberOfBits;
		}
	}
}
