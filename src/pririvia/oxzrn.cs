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
	internal class oxzrn : lsmxn
	{
		private const obnwk UtcTime = (obnwk)23;

		private DateTime value;

		private obnwk type;

		private MemoryStream content;

		public oxzrn()
		{
		}

		public oxzrn(DateTime value, obnwk type)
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

		public void kqhzt(obnwk type, bool constructed, int index)
		{
			if (type != obnwk.ugqfk)
			{
				AsnSerializer.drxsh(UtcTime, type, constructed);
			}
			this.type = type;
			content = new MemoryStream();
		}

		public lsmxn dmwqb(obnwk type, bool constructed, int index)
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
				DateTimeOffset time = (type == obnwk.ugqfk) ? AsnDecoder.ReadGeneralizedTime(encoded, AsnEncodingRules.BER, out _) : AsnDecoder.ReadUtcTime(encoded, AsnEncodingRules.BER, out _);
				value = time.UtcDateTime;
			}
			catch (AsnContentException e)
			{
				throw new CryptographicException("Invalid time value.", e);
			}
		}

		public void ryllp(kuwyz writer)
		{
			AsnWriter output = new AsnWriter(AsnEncodingRules.DER);
			DateTimeOffset time = new DateTimeOffset(value.ToUniversalTime());
			if (type == obnwk.ugqfk)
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
