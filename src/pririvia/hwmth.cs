using System.Security.Cryptography;

namespace pririvia
{
	/// <summary>
	/// A NULL value; content is refused.
	/// </summary>
	internal class hwmth : IAsnNode
	{
		private static readonly byte[] encoding = new byte[2] { 5, 0 };

		public byte[] aqjkn()
		{
			return (byte[])encoding.Clone();
		}

		public void kqhzt(AsnType type, bool constructed, int index)
		{
			AsnSerializer.drxsh(AsnType.xofxg, type, constructed);
		}

		public IAsnNode dmwqb(AsnType type, bool constructed, int index)
		{
			throw new CryptographicException("Invalid NULL value.");
		}

		public void vlksc(byte[] buffer, int offset, int count)
		{
			if (count != 0)
			{
				throw new CryptographicException("Invalid NULL value.");
			}
		}

		public void iekrt()
		{
		}

		public void ryllp(DerWriter writer)
		{
			writer.kgzwd(encoding);
		}
	}
}
