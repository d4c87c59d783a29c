/*
 * A GeneralizedTime or UTCTime value. Parsing accepts either type; writing uses the type given to
 * the constructor.
 */
using System;
using System.Formats.Asn1;
using System.IO;
using System.Security.Cryptography;

namespace pririvia
{
	internal class oxzrn : IAsnNode
	{
		private const AsnType UtcTime = (AsnType)23;

		private DateTime value;

		private AsnType type;

		private MemoryStream content;

		public oxzrn()
		{
		}

		public oxzrn(DateTime value, AsnType type)
		{
			this.value = value;
			this.type = type;
		}

		/// <summary>
		/// The time in UTC.
		/// </summary>
		public DateTime ohrbf()
		{
			return value;
		}

		public void kqhzt(AsnType type, bool constructed, int index)
		{
			if (type != AsnType.ugqfk)
			{
				AsnSerializer.drxsh(UtcTime, type, constructed);
			}
			this.type = type;
			content = new MemoryStream();
		}

		public IAsnNode dmwqb(AsnType type, bool constructed, int index)
		{
			throw new CryptographicException("Invalid time value.");
		}

		public void vlksc(byte[] buffer, int offset, int count)
		{
			content.Write(buffer, offset, count);
		}

		public void iekrt()
		{
			byte[] encoded = AsnSerializer.Encapsulate(type, content.ToArray());
			content = null;
			try
			{
				DateTimeOffset time = (type == AsnType.ugqfk) ? AsnDecoder.ReadGeneralizedTime(encoded, AsnEncodingRules.BER, out _) : AsnDecoder.ReadUtcTime(encoded, AsnEncodingRules.BER, out _);
				value = time.UtcDateTime;
			}
			catch (AsnContentException e)
			{
				throw new CryptographicException("Invalid time value.", e);
			}
		}

		public void ryllp(DerWriter writer)
		{
			AsnWriter output = new AsnWriter(AsnEncodingRules.DER);
			DateTimeOffset time = new DateTimeOffset(value.ToUniversalTime());
			if (type == AsnType.ugqfk)
			{
				output.WriteGeneralizedTime(time);
			}
			else
			{
				output.WriteUtcTime(time);
			}
			writer.kgzwd(output.Encode());
		}
	}
}
