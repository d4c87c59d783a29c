using System;

namespace pririvia
{
	/// <summary>
	/// Write-only: any parse call throws. Output places the inner node's encoding between kevhk and
	/// uypzi.
	/// </summary>
	internal class edqdw : IAsnNode
	{
		private readonly IAsnNode inner;

		public edqdw(IAsnNode inner)
		{
			this.inner = inner;
		}

		void IAsnNode.kqhzt(AsnType type, bool constructed, int length)
		{
			throw new NotSupportedException();
		}

		IAsnNode IAsnNode.dmwqb(AsnType type, bool constructed, int length)
		{
			throw new NotSupportedException();
		}

		void IAsnNode.iekrt()
		{
			throw new NotSupportedException();
		}

		void IAsnNode.vlksc(byte[] buffer, int offset, int count)
		{
			throw new NotSupportedException();
		}

		void IAsnNode.ryllp(DerWriter writer)
		{
			writer.kevhk();
			inner.ryllp(writer);
			writer.uypzi();
		}
	}
}
