/*
 * An explicit context tag [n] around one inner node. The tagged element's single child is handed
 * to the inner node; writing puts the inner node's encoding inside a constructed [n].
 */
using System.Formats.Asn1;

namespace pririvia
{
	internal class iuqaq : IAsnNode
	{
		private readonly IAsnNode inner;

		private readonly int tag;

		public iuqaq(IAsnNode inner, int tag)
		{
			this.inner = inner;
			this.tag = tag;
		}

		public void kqhzt(AsnType type, bool constructed, int index)
		{
			AsnSerializer.drxsh(AsnType.tohts, type, constructed);
		}

		public IAsnNode dmwqb(AsnType type, bool constructed, int index)
		{
			return inner;
		}

		public void vlksc(byte[] buffer, int offset, int count)
		{
		}

		public void iekrt()
		{
		}

		public void ryllp(DerWriter writer)
		{
			Asn1Tag outerTag = new Asn1Tag(TagClass.ContextSpecific, tag, true);
			AsnWriter output = new AsnWriter(AsnEncodingRules.DER);
			output.PushSequence(outerTag);
			output.WriteEncodedValue(DerWriter.xpitq(inner));
			output.PopSequence(outerTag);
			writer.kgzwd(output.Encode());
		}
	}
}
