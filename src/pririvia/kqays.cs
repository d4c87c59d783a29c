using System.Security.Cryptography;

namespace pririvia
{
	/// <summary>
	/// On parse, records whether the outer header was constructed. Nested nodes are allowed only
	/// when both this header and the child are constructed, and raw bytes only when the header is
	/// primitive.
	/// </summary>
	internal class kqays : iuqaq, IAsnNode
	{
		private readonly IAsnNode inner;

		private bool isConstructed;

		public kqays(IAsnNode inner, int tag)
			: base(inner, tag)
		{
			this.inner = inner;
		}

		void IAsnNode.kqhzt(AsnType type, bool constructed, int length)
		{
			isConstructed = constructed;
			AsnSerializer.drxsh(AsnType.tohts, type, true);
		}

		IAsnNode IAsnNode.dmwqb(AsnType type, bool constructed, int length)
		{
			if (!isConstructed || !constructed)
			{
				throw new CryptographicException("Unable to parse explicit node.");
			}
			// Resolves to the base class's public dmwqb, because the explicit interface member
			// cannot be called by name.
			return dmwqb(type, constructed, length);
		}

		void IAsnNode.vlksc(byte[] buffer, int offset, int count)
		{
			if (isConstructed)
			{
				throw new CryptographicException("Unable to parse explicit node.");
			}
			inner.vlksc(buffer, offset, count);
		}
	}
}
