namespace pririvia
{
	/// <summary>
	/// A shared instance that accepts any content and discards it. dmwqb returns itself, so nested
	/// content is dropped too, and ryllp writes nothing.
	/// </summary>
	internal sealed class zhjyg : lsmxn
	{
		public static readonly zhjyg ktoim = new zhjyg();

		private zhjyg()
		{
		}

		public void kqhzt(obnwk type, bool constructed, int length)
		{
		}

		public lsmxn dmwqb(obnwk type, bool constructed, int length)
		{
			return this;
		}

		public void vlksc(byte[] buffer, int offset, int count)
		{
		}

		public void iekrt()
		{
		}

		void lsmxn.ryllp(kuwyz writer)
		{
		}
	}
}
