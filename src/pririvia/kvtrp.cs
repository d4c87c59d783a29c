using System;
using System.Formats.Asn1;
using System.IO;
using System.Security.Cryptography;

namespace pririvia
{
	/// <summary>
	/// An OCSP response (RFC 6960, 4.2.1): its status and, for a successful one, the type and bytes
	/// of the response it carries.
	/// </summary>
	internal class kvtrp
	{
		private readonly kfxpl status;

		private readonly string responseType;

		private readonly byte[] response;

		private readonly OcspRequest request;

		private kvtrp(kfxpl status, string responseType, byte[] response, OcspRequest request)
		{
			this.status = status;
			this.responseType = responseType;
			this.response = response;
			this.request = request;
		}

		/// <summary>
		/// The responseStatus.
		/// </summary>
		public kfxpl grwmm
		{
			get { return this.status; }
		}

		/// <summary>
		/// The OID of the responseType, or null when the response has no responseBytes.
		/// </summary>
		public string ResponseType
		{
			get { return this.responseType; }
		}

		/// <summary>
		/// The response octets (a BasicOCSPResponse for id-pkix-ocsp-basic), or null.
		/// </summary>
		public byte[] Response
		{
			get { return this.response; }
		}

		/// <summary>
		/// The request the response answers, or null for a stapled response, which answers none.
		/// </summary>
		public OcspRequest Request
		{
			get { return this.request; }
		}

		/// <summary>
		/// Reads a DER-encoded OCSPResponse from the stream; malformed data throws
		/// CryptographicException.
		/// </summary>
		public static kvtrp tirbj(Stream input, OcspRequest request)
		{
			if (input == null)
			{
				throw new ArgumentNullException("input");
			}
			MemoryStream buffer = new MemoryStream();
			input.CopyTo(buffer);
			try
			{
				AsnReader reader = new AsnReader(buffer.ToArray(), AsnEncodingRules.DER);
				AsnReader sequence = reader.ReadSequence();
				reader.ThrowIfNotEmpty();
				kfxpl status = sequence.ReadEnumeratedValue<kfxpl>();
				string responseType = null;
				byte[] response = null;
				if (sequence.HasData)
				{
					AsnReader bytes = sequence.ReadSequence(new Asn1Tag(TagClass.ContextSpecific, 0)).ReadSequence();
					responseType = bytes.ReadObjectIdentifier();
					response = bytes.ReadOctetString();
					bytes.ThrowIfNotEmpty();
				}
				sequence.ThrowIfNotEmpty();
				return new kvtrp(status, responseType, response, request);
			}
			catch (AsnContentException ex)
			{
				throw new CryptographicException("Invalid OCSP response.", ex);
			}
		}
	}
}
