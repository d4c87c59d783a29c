/*
 * An ENUMERATED value, such as a CRL reason code.
 */
using System.Formats.Asn1;
using System.IO;
using System.Security.Cryptography;

namespace pririvia
{
	internal class mdzta : IAsnNode
	{
		private const AsnType EnumeratedType = (AsnType)10;

		private int? value;

		private MemoryStream content;

		/// <summary>
		/// Null until a value is given or read.
		/// </summary>
		public int? xgykr
		{
			get { return value; }
		}

		public mdzta()
		{
		}

		public mdzta(int value)
		{
			this.value = value;
		}

		public void kqhzt(AsnType type, bool constructed, int index)
		{
			AsnSerializer.drxsh(EnumeratedType, type, constructed);
			content = new MemoryStream();
		}

		public IAsnNode dmwqb(AsnType type, bool constructed, int index)
		{
			throw new CryptographicException("Invalid ENUMERATED value.");
		}

		public void vlksc(byte[] buffer, int offset, int count)
		{
			content.Write(buffer, offset, count);
		}

		public void iekrt()
		{
			byte[] data = content.ToArray();
			content = null;
			if (data.Length > 0)
			{
				value = (int)new System.Numerics.BigInteger(data, false, true);
			}
		}

		public void ryllp(DerWriter writer)
		{
			AsnWriter output = new AsnWriter(AsnEncodingRules.DER);
			output.WriteInteger(value ?? 0, new Asn1Tag(UniversalTagNumber.Enumerated));
			writer.kgzwd(output.Encode());
		}
	}
}
