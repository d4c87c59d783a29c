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
		public virtual jxiyp ehtzr(tzply<byte> p0)
		{
			jxiyp writer = new jxiyp(p0);
			writer.kmzrg = 0;
			return writer;
		}

		public virtual jxiyp jdilj()
		{
			return new jxiyp();
		}

		/// <summary>
		/// Takes back a buffer that is no longer used.
		/// </summary>
		public virtual void falnc(jxiyp p0)
		{
			p0.Dispose();
		}

		public zzbec eavur(tzply<byte> p0)
		{
			return new zzbec(p0);
		}

		public void Dispose()
		{
		}
	}
}
