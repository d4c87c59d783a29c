using System.Security.Cryptography;

namespace pririvia
{
	/// <summary>
	/// On parse, records whether the outer header was constructed. Nested nodes are allowed only
	/// when both this header and the child are constructed, and raw bytes only when the header is
	/// primitive.
	/// </summary>
	internal class kqays : iuqaq, lsmxn
	{
		private readonly lsmxn inner;

		private bool isConstructed;

		public kqays(lsmxn inner, int tag)
			: base(inner, tag)
		{
			this.inner = inner;
		}

		void lsmxn.kqhzt(obnwk type, bool constructed, int length)
		{
			isConstructed = constructed;
			AsnSerializer.drxsh(obnwk.tohts, type, true);
		}

		lsmxn lsmxn.dmwqb(obnwk type, bool constructed, int length)
		{
			if (!isConstructed || !constructed)
			{
				throw new CryptographicException("Unable to parse explicit node.");
			}
			// Resolves to the base class's public dmwqb, because the explicit interface member
			// cannot be called by name.
			return dmwqb(type, constructed, length);
		}

		void lsmxn.vlksc(byte[] buffer, int offset, int count)
		{
			if (isConstructed)
			{
				throw new CryptographicException("Unable to parse explicit node.");
			}
			inner.vlksc(buffer, offset, count);
		}
	}
}
