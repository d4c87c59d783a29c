using System;

namespace pririvia
{
	/// <summary>
	/// Write-only: any parse call throws. Output places the inner node's encoding between kevhk and
	/// uypzi.
	/// </summary>
	internal class edqdw : lsmxn
	{
		private readonly lsmxn inner;

		public edqdw(lsmxn inner)
		{
			this.inner = inner;
		}

		void lsmxn.kqhzt(obnwk type, bool constructed, int length)
		{
			throw new NotSupportedException();
		}

		lsmxn lsmxn.dmwqb(obnwk type, bool constructed, int length)
		{
			throw new NotSupportedException();
		}

		void lsmxn.iekrt()
		{
			throw new NotSupportedException();
		}

		void lsmxn.vlksc(byte[] buffer, int offset, int count)
		{
			throw new NotSupportedException();
		}

		void lsmxn.ryllp(kuwyz writer)
		{
			writer.kevhk();
			inner.ryllp(writer);
			writer.uypzi();
		}
	}
}
