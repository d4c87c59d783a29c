namespace pririvia
{
	/// <summary>
	/// A handler of this kind is given the raw encoding of its element through vlksc, headers
	/// included, in document order; the headers of children that get a handler go to that child.
	/// Subclasses implement lsmxn again with their own members.
	/// </summary>
	internal abstract class qqcbn : lsmxn
	{
		void lsmxn.kqhzt(obnwk p0, bool p1, int p2)
		{
		}

		lsmxn lsmxn.dmwqb(obnwk p0, bool p1, int p2)
		{
			return null;
		}

		void lsmxn.vlksc(byte[] p0, int p1, int p2)
		{
		}

		void lsmxn.iekrt()
		{
		}

		void lsmxn.ryllp(kuwyz p0)
		{
		}
	}
}
