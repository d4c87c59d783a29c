using System;

namespace pririvia
{
	/// <summary>
	/// The client's traffic key.
	/// </summary>
	internal struct nuyfi : IEquatable<nuyfi>
	{
		[ommug]
		private ArraySlice<byte> key;

		[ommug]
		private tzwar keyLength;

		[ommug]
		private bool isValid;

		public nuyfi(ArraySlice<byte> key, tzwar keyLength)
		{
			if (key.Count != keyLength.lshqa)
			{
				throw new ArgumentException("key");
			}
			this.key = key;
			this.keyLength = keyLength;
			this.isValid = true;
		}

		public static implicit operator ArraySlice<byte>(nuyfi key)
		{
			if (!key.isValid)
			{
				ThrowHelper.ThrowMisuseOfStruct<nuyfi>();
			}
			return key.key;
		}

		public bool Equals(nuyfi other)
		{
			return this.key.Equals(other.key) && this.keyLength.Equals(other.keyLength);
		}

		public override bool Equals(object obj)
		{
			return obj is nuyfi && this.Equals((nuyfi)obj);
		}

		public override int GetHashCode()
		{
			return this.key.GetHashCode() * 397 ^ this.keyLength.GetHashCode();
		}
	}
}
