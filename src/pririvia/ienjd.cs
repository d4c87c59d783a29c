/*
 * Reads the text of an encoded string value of a distinguished name. Values of any other type
 * give no text.
 */
using System;
using System.Formats.Asn1;
using System.Text;

namespace pririvia
{
	internal class ienjd
	{
		private readonly string text;

		private ienjd(string text)
		{
			this.text = text;
		}

		/// <summary>
		/// Null when the value is not a string type or cannot be read.
		/// </summary>
		public string zeyyi
		{
			get { return text; }
		}

		public static ienjd iflmp(byte[] encoded)
		{
			try
			{
				Asn1Tag tag = Asn1Tag.Decode(encoded, out _);
				if (tag.TagClass != TagClass.Universal)
				{
					return new ienjd(null);
				}
				switch ((UniversalTagNumber)tag.TagValue)
				{
				case UniversalTagNumber.UTF8String:
				case UniversalTagNumber.PrintableString:
				case UniversalTagNumber.IA5String:
				case UniversalTagNumber.NumericString:
				case UniversalTagNumber.VisibleString:
				case UniversalTagNumber.BMPString:
				case UniversalTagNumber.T61String:
					return new ienjd(AsnDecoder.ReadCharacterString(encoded, AsnEncodingRules.BER, (UniversalTagNumber)tag.TagValue, out _));
				case UniversalTagNumber.UniversalString:
					return new ienjd(new UTF32Encoding(true, false, true).GetString(AsnDecoder.ReadOctetString(encoded, AsnEncodingRules.BER, out _, tag)));
				default:
					return new ienjd(null);
				}
			}
			catch (AsnContentException)
			{
				return new ienjd(null);
			}
			catch (ArgumentException)
			{
				return new ienjd(null);
			}
		}
	}
}
