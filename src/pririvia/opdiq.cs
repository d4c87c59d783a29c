/*
 * A RelativeDistinguishedName: a SET of attributes, kept in the order they were read.
 */
using System.Collections.Generic;

namespace pririvia
{
	internal class opdiq : IAsnNode
	{
		private readonly List<lhdwb> attributes = new List<lhdwb>();

		public int Count
		{
			get { return attributes.Count; }
		}

		public lhdwb this[int index]
		{
			get { return attributes[index]; }
		}

		public void kqhzt(AsnType type, bool constructed, int index)
		{
			AsnSerializer.drxsh(AsnType.nsnhv, type, constructed);
		}

		public IAsnNode dmwqb(AsnType type, bool constructed, int index)
		{
			lhdwb attribute = new lhdwb();
			attributes.Add(attribute);
			return attribute;
		}

		public void vlksc(byte[] buffer, int offset, int count)
		{
		}

		public void iekrt()
		{
		}

		public void ryllp(DerWriter writer)
		{
			writer.paggj(attributes.ToArray());
		}
	}
}
