/*
 * An OCTET STRING value. Parsing gathers the content from vlksc, which may come in several parts or
 * without a preceding kqhzt when a wrapper forwards it, and iekrt makes it the value.
 */
using System.Formats.Asn1;
using System.IO;
using System.Security.Cryptography;

namespace pririvia
{
	internal class hpkkf : IAsnNode
	{
		private byte[] value;

		private MemoryStream content;

		public byte[] jegdb
		{
			get { return value; }
		}

		public int qsjjo
		{
			get { return value.Length; }
		}

		public hpkkf()
		{
		}

		public hpkkf(byte[] value)
			: this(value, true)
		{
		}

		/// <summary>
		/// With copy false the array is kept as given, without a copy.
		/// </summary>
		public hpkkf(byte[] value, bool copy)
		{
			this.value = copy ? (byte[])value.Clone() : value;
		}

		public byte[] aqjkn()
		{
			return DerWriter.xpitq(this);
		}

		public void kqhzt(AsnType type, bool constructed, int index)
		{
			AsnSerializer.drxsh(AsnType.terba, type, constructed);
		}

		public IAsnNode dmwqb(AsnType type, bool constructed, int index)
		{
			throw new CryptographicException("Constructed OCTET STRING is not supported.");
		}

		public void vlksc(byte[] buffer, int offset, int count)
		{
			if (content == null)
			{
				content = new MemoryStream();
			}
			content.Write(buffer, offset, count);
		}

		public void iekrt()
		{
			value = (content != null) ? content.ToArray() : new byte[0];
			content = null;
		}

		public void ryllp(DerWriter writer)
		{
			AsnWriter output = new AsnWriter(AsnEncodingRules.DER);
			output.WriteOctetString(value);
			writer.kgzwd(output.Encode());
		}
	}
}
