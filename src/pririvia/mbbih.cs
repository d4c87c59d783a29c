using System;

namespace pririvia
{
	/// <summary>
	/// Output keying material: the output of HKDF-Expand.
	/// </summary>
	internal struct mbbih : IEquatable<mbbih>
	{
		[ommug]
		private ArraySlice<byte> value;

		public mbbih(ArraySlice<byte> value)
		{
			if (value.IsEmpty)
			{
				throw new ArgumentException("value");
			}
			this.value = value;
		}

		public ArraySlice<byte> jnmri
		{
			get { return this.value; }
		}

		public bool Equals(mbbih other)
		{
			return this.value.Equals(other.value);
		}

		public override bool Equals(object obj)
		{
			return obj is mbbih && this.Equals((mbbih)obj);
		}

		public override int GetHashCode()
		{
			return this.value.GetHashCode();
		}
	}
}
