using System;

namespace pririvia
{
	/// <summary>
	/// Wraps a node under a tag. Only the outer header is checked here; the inner node then sees
	/// its own stored type, not the type that was read.
	/// </summary>
	internal class jcgmf : IAsnNode
	{
		private IAsnNode inner;

		private readonly int tag;

		private readonly AsnType innerType;

		internal IAsnNode gymbz => inner;

		public int tqmnv => tag;

		public jcgmf(IAsnNode inner, int tag, AsnType innerType)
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
		/// Checks the read type against AsnType.tohts, then forwards innerType so the inner node's
		/// kqhzt gets its expected type.
		/// </summary>
		public void kqhzt(AsnType type, bool constructed, int length)
		{
			AsnSerializer.drxsh(AsnType.tohts, type, constructed);
			inner.kqhzt(innerType, constructed, length);
		}

		public IAsnNode dmwqb(AsnType type, bool constructed, int length)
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

		void IAsnNode.ryllp(DerWriter writer)
		{
			writer.kxtzr(tag, inner);
		}
	}
}
