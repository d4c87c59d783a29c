namespace pririvia
{
	/// <summary>
	/// Writes byte ranges and 24-bit lengths of TLS structures into a PacketStream.
	/// </summary>
	internal static class ayice
	{
		/// <summary>
		/// Writes the bytes of the range with no length prefix.
		/// </summary>
		public static void pggai(PacketStream writer, ArraySlice<byte> data)
		{
			if (data.igxxi == 0)
			{
				return;
			}
			data.rmlud(gmdog.ynfms(writer, 0, data.igxxi));
			writer.nkkoq += data.igxxi;
		}

		/// <summary>
		/// Writes a 24-bit big-endian value.
		/// </summary>
		public static void bolqp(PacketStream writer, usbcb value)
		{
			int length = (int)value;
			writer.zzlll((byte)(length >> 16));
			writer.zzlll((byte)(length >> 8));
			writer.zzlll((byte)length);
		}
	}
}
