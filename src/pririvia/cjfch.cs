using System;

namespace pririvia
{
	/// <summary>
	/// The IV length of an AEAD algorithm in bytes.
	/// </summary>
	internal struct cjfch : IEquatable<cjfch>
	{
		[ommug]
		private readonly int ivLength;

		public cjfch(int ivLength)
		{
			if (ivLength <= 0)
			{
				throw new ArgumentOutOfRangeException("ivLength");
			}
			this.ivLength = ivLength;
		}

		public int IVLength
		{
			get { return this.ivLength; }
		}

		public static explicit operator int(cjfch length)
		{
			return length.ivLength;
		}

		public bool Equals(cjfch other)
		{
			return this.ivLength == other.ivLength;
		}

		public override bool Equals(object obj)
		{
			return obj is cjfch && this.Equals((cjfch)obj);
		}

		public override int GetHashCode()
		{
			return this.ivLength;
		}
	}
}
