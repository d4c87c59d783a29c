namespace pririvia
{
	/// <summary>
	/// Bytes read as 64-bit words. With <see cref="zpduu"/> set, word 0 holds the first bytes of
	/// the range that was read; otherwise the words cover the whole array from its start.
	/// </summary>
	internal struct dcgui
	{
		private readonly ulong[] words;

		private readonly bool rangeOnly;

		public dcgui(ulong[] words, bool rangeOnly)
		{
			this.words = words;
			this.rangeOnly = rangeOnly;
		}

		public ulong[] qlacv
		{
			get { return this.words; }
		}

		public bool zpduu
		{
			get { return this.rangeOnly; }
		}

		/// <summary>
		/// Returns the words to the pool.
		/// </summary>
		public void amuzl()
		{
			SharedArrayPool<ulong>.Shared.awylk(this.words, true);
		}
	}
}
