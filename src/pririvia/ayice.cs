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
			if (data.Count == 0)
			{
				return;
			}
			data.CopyTo(gmdog.ynfms(writer, 0, data.Count));
			writer.nkkoq += data.Count;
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
