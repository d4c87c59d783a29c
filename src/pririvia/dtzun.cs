namespace pririvia
{
	/// <summary>
	/// Lengths of the parts of a Certificate message.
	/// </summary>
	internal static class dtzun
	{
		/// <summary>
		/// The encoded length of a certificate_list without its own 24-bit length: per entry the
		/// 24-bit data length, the data and the extensions block.
		/// </summary>
		public static int gvppe(ArraySlice<CertificateEntry> entries)
		{
			int length = 0;
			foreach (CertificateEntry entry in entries)
			{
				length += 3 + entry.GetData().Count + 2 + entry.aiybo();
			}
			return length;
		}
	}
}
