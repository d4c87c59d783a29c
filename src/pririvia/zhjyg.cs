namespace pririvia
{
	/// <summary>
	/// A shared instance that accepts any content and discards it. dmwqb returns itself, so nested
	/// content is dropped too, and ryllp writes nothing.
	/// </summary>
	internal sealed class zhjyg : IAsnNode
	{
		public static readonly zhjyg ktoim = new zhjyg();

		private zhjyg()
		{
		}

		public void kqhzt(AsnType type, bool constructed, int length)
		{
		}

		public IAsnNode dmwqb(AsnType type, bool constructed, int length)
		{
			return this;
		}

		public void vlksc(byte[] buffer, int offset, int count)
		{
		}

		public void iekrt()
		{
		}

		void IAsnNode.ryllp(DerWriter writer)
		{
		}
	}
}
