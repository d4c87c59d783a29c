/*
 * An OBJECT IDENTIFIER value.
 */
using System.Formats.Asn1;
using System.IO;
using System.Security.Cryptography;
using Rebex.Security.Cryptography;

namespace pririvia
{
	internal class yzeht : IAsnNode
	{
		private const AsnType ObjectIdentifierType = (AsnType)6;

		private ObjectIdentifier value;

		private MemoryStream content;

		/// <summary>
		/// Null until a value is given or read.
		/// </summary>
		public ObjectIdentifier utxjm
		{
			get { return value; }
		}

		public yzeht()
		{
		}

		public yzeht(ObjectIdentifier value)
		{
			this.value = value;
		}

		public void kqhzt(AsnType type, bool constructed, int index)
		{
			AsnSerializer.drxsh(ObjectIdentifierType, type, constructed);
			content = new MemoryStream();
		}

		public IAsnNode dmwqb(AsnType type, bool constructed, int index)
		{
			throw new CryptographicException("Invalid object identifier.");
		}

		public void vlksc(byte[] buffer, int offset, int count)
		{
			content.Write(buffer, offset, count);
		}

		public void iekrt()
		{
			byte[] encoded = AsnSerializer.Encapsulate(ObjectIdentifierType, content.ToArray());
			content = null;
			try
			{
				value = new ObjectIdentifier(AsnDecoder.ReadObjectIdentifier(encoded, AsnEncodingRules.BER, out _));
			}
			catch (AsnContentException e)
			{
				throw new CryptographicException("Invalid object identifier.", e);
			}
		}

		public void ryllp(DerWriter writer)
		{
			AsnWriter output = new AsnWriter(AsnEncodingRules.DER);
			output.WriteObjectIdentifier(value.Value);
			writer.kgzwd(output.Encode());
		}
	}
}
