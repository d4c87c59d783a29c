namespace pririvia
{
	internal abstract class qiyjm
	{
		/// <summary>
		/// Protects or opens the record of the given total length (5-byte header included) in place
		/// and returns the new total length.
		/// </summary>
		public abstract int yvkkq(byte[] buffer, int length);

		public abstract void qqmlq();
	}
}
