namespace pririvia
{
	/// <summary>
	/// A 24-bit unsigned value, as TLS handshake lengths are written.
	/// </summary>
	internal struct usbcb
	{
		private const int MaxValue = 0xFFFFFF;

		private readonly int value;

		/// <summary>
		/// Makes the value from its three bytes, the lowest first.
		/// </summary>
		public usbcb(byte low, byte middle, byte high)
		{
			this.value = high << 16 | middle << 8 | low;
		}

		public static explicit operator int(usbcb value)
		{
			return value.value;
		}

		/// <summary>
		/// Throws OverflowException for a value that does not fit in 24 bits.
		/// </summary>
		public static explicit operator usbcb(int value)
		{
			if (value < 0 || value > MaxValue)
			{
				throw new System.OverflowException("The value does not fit in 24 bits.");
			}
			return new usbcb((byte)value, (byte)(value >> 8), (byte)(value >> 16));
		}
	}
}
