using System;

namespace pririvia
{
	/// <summary>
	/// The key length of an AEAD algorithm in bytes.
	/// </summary>
	internal struct tzwar : IEquatable<tzwar>
	{
		[ommug]
		private readonly int keyLength;

		public tzwar(int keyLength)
		{
			if (keyLength <= 0)
			{
				throw new ArgumentOutOfRangeException("keyLength");
			}
			this.keyLength = keyLength;
		}

		public int lshqa
		{
			get { return this.keyLength; }
		}

		public bool Equals(tzwar other)
		{
			return this.keyLength == other.keyLength;
		}

		public override bool Equals(object obj)
		{
			return obj is tzwar && this.Equals((tzwar)obj);
		}

		public override int GetHashCode()
		{
			return this.keyLength;
		}
	}
}
