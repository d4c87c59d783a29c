using System;

namespace pririvia
{
	/// <summary>
	/// Wraps a node under a tag. Only the outer header is checked here; the inner node then sees
	/// its own stored type, not the type that was read.
	/// </summary>
	internal class jcgmf : lsmxn
	{
		private lsmxn inner;

		private readonly int tag;

		private readonly obnwk innerType;

		internal lsmxn gymbz => inner;

		public int tqmnv => tag;

		public jcgmf(lsmxn inner, int tag, obnwk innerType)
		{
			if (inner == null)
			{
				throw new ArgumentNullException("inner");
			}
			this.inner = inner;
			this.tag = tag;
			this.innerType = innerType;
		}

		/// <summary>
		/// Checks the read type against obnwk.tohts, then forwards innerType so the inner node's
		/// kqhzt gets its expected type.
		/// </summary>
		public void kqhzt(obnwk type, bool constructed, int length)
		{
			AsnSerializer.drxsh(obnwk.tohts, type, constructed);
			inner.kqhzt(innerType, constructed, length);
		}

		public lsmxn dmwqb(obnwk type, bool constructed, int length)
		{
			return inner.dmwqb(type, constructed, length);
		}

		public void vlksc(byte[] buffer, int offset, int count)
		{
			inner.vlksc(buffer, offset, count);
		}

		public void iekrt()
		{
			inner.iekrt();
		}

		void lsmxn.ryllp(kuwyz writer)
		{
			writer.kxtzr(tag, inner);
		}
	}
}
