/*
 * An AttributeTypeAndValue of a distinguished name: the type's object identifier and the value,
 * kept as its complete encoding.
 */
using System.Security.Cryptography;
using Rebex.Security.Cryptography;

namespace pririvia
{
	internal class lhdwb : IAsnNode
	{
		private yzeht type;

		private RawAsnNode value;

		public ObjectIdentifier flfvl
		{
			get { return type.utxjm; }
		}

		public byte[] nugzx
		{
			get { return value.xrtrc; }
		}

		public void kqhzt(AsnType type, bool constructed, int index)
		{
			AsnSerializer.drxsh(AsnType.axsqx, type, constructed);
		}

		public IAsnNode dmwqb(AsnType type, bool constructed, int index)
		{
			switch (index)
			{
			case 0:
				return this.type = new yzeht();
			case 1:
				return value = new RawAsnNode();
			}
			return null;
		}

		public void vlksc(byte[] buffer, int offset, int count)
		{
		}

		public void iekrt()
		{
			if (type == null || value == null)
			{
				throw new nvpam("Distinguished name in binary format is not correct. Incomplete 'Attribute Type and Value'.");
			}
		}

		public void ryllp(DerWriter writer)
		{
			writer.paggj(new IAsnNode[] { type, value });
		}
	}
}
