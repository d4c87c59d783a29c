/*
 * A RelativeDistinguishedName: a SET of attributes, kept in the order they were read.
 */
using System.Collections.Generic;

namespace pririvia
{
	internal class opdiq : lsmxn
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

		public void kqhzt(obnwk type, bool constructed, int index)
		{
			AsnSerializer.drxsh(obnwk.nsnhv, type, constructed);
		}

		public lsmxn dmwqb(obnwk type, bool constructed, int index)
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

		public void ryllp(kuwyz writer)
		{
			writer.paggj(attributes.ToArray());
		}
	}
}
