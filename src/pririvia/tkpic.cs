using System;

namespace pririvia
{
	/// <summary>
	/// The server's traffic key.
	/// </summary>
	internal struct tkpic : IEquatable<tkpic>
	{
		[ommug]
		private ArraySlice<byte> key;

		[ommug]
		private tzwar keyLength;

		[ommug]
		private bool isValid;

		public tkpic(ArraySlice<byte> key, tzwar keyLength)
		{
			if (key.Count != keyLength.lshqa)
			{
				throw new ArgumentException("key");
			}
			this.key = key;
			this.keyLength = keyLength;
			this.isValid = true;
		}

		public static implicit operator ArraySlice<byte>(tkpic key)
		{
			if (!key.isValid)
			{
				ThrowHelper.ThrowMisuseOfStruct<tkpic>();
			}
			return key.key;
		}

		public bool Equals(tkpic other)
		{
			return this.key.Equals(other.key) && this.keyLength.Equals(other.keyLength);
		}

		public override bool Equals(object obj)
		{
			return obj is tkpic && this.Equals((tkpic)obj);
		}

		public override int GetHashCode()
		{
			return this.key.GetHashCode() * 397 ^ this.keyLength.GetHashCode();
		}
	}
}
