using System;

namespace pririvia
{
	/// <summary>
	/// The size of a hash in bytes.
	/// </summary>
	internal struct rzpls : IEquatable<rzpls>
	{
		private readonly int value;

		public rzpls(int value)
		{
			if (value < 0)
				throw new ArgumentOutOfRangeException("value");
			this.value = value;
		}

		/// <summary>
		/// Throws unless the size was set.
		/// </summary>
		public void phhfq()
		{
			if (this.value == 0)
				ThrowHelper.ThrowMisuseOfStruct<rzpls>();
		}

		public static explicit operator int(rzpls size)
		{
			return size.value;
		}

		public bool Equals(rzpls other)
		{
			return this.value == other.value;
		}

		public override bool Equals(object obj)
		{
			return obj is rzpls && this.Equals((rzpls)obj);
		}

		public override int GetHashCode()
		{
			return this.value;
		}

		public override string ToString()
		{
			return this.value.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
