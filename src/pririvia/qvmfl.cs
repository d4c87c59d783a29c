/*
 * An INTEGER value kept as its two's complement big-endian content, as read.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace pririvia
{
	internal class qvmfl : IAsnNode
	{
		private byte[] value;

		private MemoryStream content;

		public byte[] jegdb
		{
			get { return value; }
		}

		public qvmfl()
		{
		}

		/// <summary>
		/// Drops the leading zero byte that keeps a positive value's top bit clear, e.g. {0, 0x80}
		/// gives {0x80}; other arrays come back as given.
		/// </summary>
		public static byte[] hahah(byte[] value)
		{
			if (value.Length > 1 && value[0] == 0)
			{
				byte[] result = new byte[value.Length - 1];
				Array.Copy(value, 1, result, 0, result.Length);
				return result;
			}
			return value;
		}

		/// <summary>
		/// True when both arrays hold the same bytes, or both are null.
		/// </summary>
		public static bool nhctx(byte[] a, byte[] b)
		{
			return ByteUtil.hjjqi(a, b);
		}

		public int uxoyl()
		{
			return (int)new System.Numerics.BigInteger(value, false, true);
		}

		public void kqhzt(AsnType type, bool constructed, int index)
		{
			AsnSerializer.drxsh(AsnType.nkdbr, type, constructed);
		}

		public IAsnNode dmwqb(AsnType type, bool constructed, int index)
		{
			throw new CryptographicException("Invalid INTEGER value.");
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
			if (content == null)
			{
				throw new CryptographicException("Invalid INTEGER value.");
			}
			value = content.ToArray();
			content = null;
		}

		public void ryllp(DerWriter writer)
		{
			writer.kgzwd(AsnSerializer.Encapsulate(AsnType.nkdbr, value));
		}
	}
}
