namespace pririvia
{
	/// <summary>
	/// Reads bytes as 64-bit words.
	/// </summary>
	internal static class wowib
	{
		/// <summary>
		/// Reads <paramref name="count"/> bytes from <paramref name="offset"/> into pooled words,
		/// eight bytes a word in little-endian or big-endian order; a short last word is padded with
		/// zeros. Release the result with <see cref="dcgui.amuzl"/>.
		/// </summary>
		public static dcgui wjyqd(byte[] array, int offset, int count, bool littleEndian)
		{
			ulong[] words = SharedArrayPool<ulong>.Shared.ammrv((count + 7) >> 3);

			for (int i = 0; i < count; i++)
			{
				int shift = littleEndian ? (i & 7) * 8 : (7 - (i & 7)) * 8;
				if ((i & 7) == 0)
					words[i >> 3] = 0;
				words[i >> 3] |= (ulong)array[offset + i] << shift;
			}

			return new dcgui(words, true);
		}
	}
}
