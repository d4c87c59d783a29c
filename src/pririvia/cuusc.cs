using System;

namespace pririvia
{
	/// <summary>
	/// The client's traffic IV.
	/// </summary>
	internal struct cuusc : IEquatable<cuusc>
	{
		[ommug]
		private ArraySlice<byte> iv;

		[ommug]
		private cjfch ivLength;

		[ommug]
		private bool isValid;

		public cuusc(ArraySlice<byte> iv, cjfch ivLength)
		{
			if (iv.Count != (int)ivLength)
			{
				throw new ArgumentException("iv");
			}
			this.iv = iv;
			this.ivLength = ivLength;
			this.isValid = true;
		}

		public static implicit operator ArraySlice<byte>(cuusc iv)
		{
			if (!iv.isValid)
			{
				ThrowHelper.ThrowMisuseOfStruct<cuusc>();
			}
			return iv.iv;
		}

		public bool Equals(cuusc other)
		{
			return this.iv.Equals(other.iv) && this.ivLength.Equals(other.ivLength);
		}

		public override bool Equals(object obj)
		{
			return obj is cuusc && this.Equals((cuusc)obj);
		}

		public override int GetHashCode()
		{
			return this.iv.GetHashCode() * 397 ^ this.ivLength.GetHashCode();
		}
	}
}
