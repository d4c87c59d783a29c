/*
 * A BIT STRING value kept as its content: the count of unused bits followed by the bits.
 */
using System.IO;
using System.Security.Cryptography;

namespace pririvia
{
	internal class besir : IAsnNode
	{
		private byte[] value;

		private MemoryStream content;

		public besir()
		{
		}

		public void kqhzt(AsnType type, bool constructed, int index)
		{
			AsnSerializer.drxsh(AsnType.qkpku, type, constructed);
			content = new MemoryStream();
		}

		public IAsnNode dmwqb(AsnType type, bool constructed, int index)
		{
			throw new CryptographicException("Constructed BIT STRING is not supported.");
		}

		public void vlksc(byte[] buffer, int offset, int count)
		{
			content.Write(buffer, offset, count);
		}

		public void iekrt()
		{
			value = content.ToArray();
			content = null;
			if (value.Length == 0)
			{
				throw new CryptographicException("Invalid BIT STRING value.");
			}
		}

		public void ryllp(DerWriter writer)
		{
			writer.kgzwd(AsnSerializer.Encapsulate(AsnType.qkpku, value));
		}
	}
}
