/*
 * An RDNSequence: the relative names of a distinguished name, in encoding order.
 */
using System.Collections.Generic;

namespace pririvia
{
	internal class fbgps : IAsnNode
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

		public void kqhzt(AsnType type, bool constructed, int index)
		{
			AsnSerializer.drxsh(AsnType.axsqx, type, constructed);
		}

		public IAsnNode dmwqb(AsnType type, bool constructed, int index)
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

		public void ryllp(DerWriter writer)
		{
			writer.paggj(rdns.ToArray());
		}
	}
}
