/*
 * Collects the DER encoding that IAsnNode nodes write through ryllp. paggj and bjjej write a SEQUENCE
 * of nodes, bagsm writes a node as it is, kgzwd writes an encoded element, kxtzr writes a node under
 * an implicit context tag in place of its own, and kevhk and uypzi open and close an OCTET STRING
 * that encapsulates what is written between them.
 */
using System.Collections.Generic;
using System.Formats.Asn1;

namespace pririvia
{
	internal class DerWriter
	{
		private readonly AsnWriter writer = new AsnWriter(AsnEncodingRules.DER);

		public static byte[] xpitq(IAsnNode node)
		{
			DerWriter output = new DerWriter();
			node.ryllp(output);
			return output.writer.Encode();
		}

		public void paggj(IAsnNode[] nodes)
		{
			writer.PushSequence();
			foreach (IAsnNode node in nodes)
			{
				node.ryllp(this);
			}
			writer.PopSequence();
		}

		public void bjjej(List<IAsnNode> nodes)
		{
			paggj(nodes.ToArray());
		}

		public void bagsm(IAsnNode node)
		{
			node.ryllp(this);
		}

		public void kgzwd(byte[] encoded)
		{
			writer.WriteEncodedValue(encoded);
		}

		/// <summary>
		/// The node's own outer tag is replaced by [tag]; the constructed flag and the content stay.
		/// </summary>
		public void kxtzr(int tag, IAsnNode node)
		{
			byte[] encoded = xpitq(node);
			int contentOffset;
			int contentLength;
			int consumed;
			Asn1Tag innerTag = AsnDecoder.ReadEncodedValue(encoded, AsnEncodingRules.DER, out contentOffset, out contentLength, out consumed);
			Asn1Tag outerTag = new Asn1Tag(TagClass.ContextSpecific, tag, innerTag.IsConstructed);
			if (!innerTag.IsConstructed)
			{
				writer.WriteOctetString(new System.ReadOnlySpan<byte>(encoded, contentOffset, contentLength), outerTag);
				return;
			}
			writer.PushSequence(outerTag);
			int position = contentOffset;
			while (position < contentOffset + contentLength)
			{
				int childContentOffset;
				int childContentLength;
				int childConsumed;
				AsnDecoder.ReadEncodedValue(new System.ReadOnlySpan<byte>(encoded, position, contentOffset + contentLength - position), AsnEncodingRules.DER, out childContentOffset, out childContentLength, out childConsumed);
				writer.WriteEncodedValue(new System.ReadOnlySpan<byte>(encoded, position, childConsumed));
				position += childConsumed;
			}
			writer.PopSequence(outerTag);
		}

		public void kevhk()
		{
			writer.PushOctetString();
		}

		public void uypzi()
		{
			writer.PopOctetString();
		}
	}
}
