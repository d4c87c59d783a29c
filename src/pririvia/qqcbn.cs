namespace pririvia
{
	/// <summary>
	/// A handler of this kind is given the raw encoding of its element through vlksc, headers
	/// included, in document order; the headers of children that get a handler go to that child.
	/// Subclasses implement IAsnNode again with their own members.
	/// </summary>
	internal abstract class qqcbn : IAsnNode
	{
		void IAsnNode.kqhzt(AsnType p0, bool p1, int p2)
		{
		}

		IAsnNode IAsnNode.dmwqb(AsnType p0, bool p1, int p2)
		{
			return null;
		}

		void IAsnNode.vlksc(byte[] p0, int p1, int p2)
		{
		}

		void IAsnNode.iekrt()
		{
		}

		void IAsnNode.ryllp(DerWriter p0)
		{
		}
	}
}
