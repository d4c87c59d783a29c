/*
 * An RDNSequence: the relative names of a distinguished name, in encoding order.
 */
using System.Collections.Generic;

namespace pririvia
{
	internal class fbgps : lsmxn
	{
		private readonly List<opdiq> rdns = new List<opdiq>();

		public int Count
		{
			get { return rdns.Count; }
		}

		public opdiq this[int index]
		{
			get { return rdns[index]; }
		}

		public void kqhzt(obnwk type, bool constructed, int index)
		{
			AsnSerializer.drxsh(obnwk.axsqx, type, constructed);
		}

		public lsmxn dmwqb(obnwk type, bool constructed, int index)
		{
			opdiq rdn = new opdiq();
			rdns.Add(rdn);
			return rdn;
		}

		public void vlksc(byte[] buffer, int offset, int count)
		{
		}

		public void iekrt()
		{
		}

		public void ryllp(kuwyz writer)
		{
			writer.paggj(rdns.ToArray());
		}
	}
}
