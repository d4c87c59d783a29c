namespace pririvia
{
	/// <summary>
	/// Hands out buffers to write into and readers over received data.
	/// </summary>
	internal class lcclm : momci
	{
		public static readonly lcclm frcfx = new lcclm();

		public static readonly lcclm cdvvz = new lcclm();

		/// <summary>
		/// A buffer that writes into the given range.
		/// </summary>
		public virtual PacketStream ehtzr(ArraySlice<byte> p0)
		{
			PacketStream writer = new PacketStream(p0);
			writer.kmzrg = 0;
			return writer;
		}

		public virtual PacketStream jdilj()
		{
			return new PacketStream();
		}

		/// <summary>
		/// Takes back a buffer that is no longer used.
		/// </summary>
		public virtual void falnc(PacketStream p0)
		{
			p0.Dispose();
		}

		public BigEndianDataReader eavur(ArraySlice<byte> p0)
		{
			return new BigEndianDataReader(p0);
		}

		public void Dispose()
		{
		}
	}
}
