using System;

namespace pririvia
{
	/// <summary>
	/// A pseudorandom key: the output of HKDF-Extract.
	/// </summary>
	internal struct szrfj : IEquatable<szrfj>
	{
		[ommug]
		private ArraySlice<byte> value;

		[ommug]
		private bool isValid;

		public szrfj(ArraySlice<byte> value)
		{
			if (value.IsEmpty)
			{
				throw new ArgumentException("value");
			}
			this.value = value;
			this.isValid = true;
		}

		public ArraySlice<byte> qxtii
		{
			get { return this.value; }
		}

		public void zqtia()
		{
			if (!this.isValid)
			{
				ThrowHelper.ThrowMisuseOfStruct<szrfj>();
			}
		}

		public bool Equals(szrfj other)
		{
			return this.value.Equals(other.value);
		}

		public override bool Equals(object obj)
		{
			return obj is szrfj && this.Equals((szrfj)obj);
		}

		public override int GetHashCode()
		{
			return this.value.GetHashCode();
		}

		public static implicit operator ArraySlice<byte>(szrfj pseudoRandomKey)
		{
			pseudoRandomKey.zqtia();
			return pseudoRandomKey.value;
		}
	}
}
