/*
 * GeneralNames: a SEQUENCE of GeneralName choices. Each name is kept as its complete encoding with
 * its context tag; URLs are read and written as [6] IA5String, directory names as [4] Name.
 */
using System.Collections.Generic;
using System.Formats.Asn1;
using System.Text;
using Rebex.Security.Certificates;

namespace pririvia
{
	internal class ufzkq : IAsnNode
	{
		private const int DirectoryNameTag = 4;

		private readonly List<int> tags = new List<int>();

		private readonly List<RawAsnNode> names = new List<RawAsnNode>();

		public void kqpgx(string value, ryiis kind)
		{
			AsnWriter writer = new AsnWriter(AsnEncodingRules.DER);
			writer.WriteCharacterString(UniversalTagNumber.IA5String, value, new Asn1Tag(TagClass.ContextSpecific, (int)kind));
			tags.Add((int)kind);
			names.Add(new RawAsnNode(writer.Encode()));
		}

		/// <summary>
		/// The values of the names of the given kind, in the order they were read or added.
		/// </summary>
		public string[] jtdpy(ryiis kind)
		{
			List<string> result = new List<string>();
			for (int i = 0; i < names.Count; i++)
			{
				if (tags[i] == (int)kind)
				{
					byte[] content = AsnDecoder.ReadOctetString(names[i].xrtrc, AsnEncodingRules.BER, out _, new Asn1Tag(TagClass.ContextSpecific, tags[i]));
					result.Add(Encoding.ASCII.GetString(content));
				}
			}
			return result.ToArray();
		}

		public DistinguishedName[] kglwq()
		{
			List<DistinguishedName> result = new List<DistinguishedName>();
			for (int i = 0; i < names.Count; i++)
			{
				if (tags[i] == DirectoryNameTag)
				{
					AsnReader reader = new AsnReader(names[i].xrtrc, AsnEncodingRules.BER);
					AsnReader inner = reader.ReadSequence(new Asn1Tag(TagClass.ContextSpecific, DirectoryNameTag));
					result.Add(new DistinguishedName(inner.ReadEncodedValue().ToArray()));
				}
			}
			return result.ToArray();
		}

		public void kqhzt(AsnType type, bool constructed, int index)
		{
			AsnSerializer.drxsh(AsnType.axsqx, type, constructed);
			tags.Clear();
			names.Clear();
		}

		public IAsnNode dmwqb(AsnType type, bool constructed, int index)
		{
			RawAsnNode name = new RawAsnNode();
			tags.Add(index & 0xFFFF);
			names.Add(name);
			return name;
		}

		public void vlksc(byte[] buffer, int offset, int count)
		{
		}

		public void iekrt()
		{
		}

		public void ryllp(DerWriter writer)
		{
			writer.paggj(names.ToArray());
		}
	}
}
