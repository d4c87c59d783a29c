/*
 * Walks one BER element and fires the IAsnNode callbacks in document order: kqhzt with the element's
 * type, constructed flag and position, then the content through vlksc (primitive) or a dmwqb call
 * per child (constructed), then iekrt. A universal element's position is its number among the
 * universal siblings before it (0 for the outermost); any other element gets its class and tag
 * number, so a context tag [n] gives 65536 + n. A null child handler skips that child. Bytes
 * written to an instance are parsed into its handler when it is closed.
 */
using System;
using System.Formats.Asn1;
using System.IO;
using System.Security.Cryptography;

namespace pririvia
{
	internal class AsnSerializer : Stream
	{
		private readonly IAsnNode handler;

		private MemoryStream buffer = new MemoryStream();

		public AsnSerializer(IAsnNode handler)
		{
			if (handler == null)
			{
				throw new ArgumentNullException("handler");
			}
			this.handler = handler;
		}

		public override bool CanRead
		{
			get { return false; }
		}

		public override bool CanSeek
		{
			get { return false; }
		}

		public override bool CanWrite
		{
			get { return buffer != null; }
		}

		public override long Length
		{
			get { throw new NotSupportedException(); }
		}

		public override long Position
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			if (this.buffer == null)
			{
				throw new ObjectDisposedException(GetType().Name);
			}
			this.buffer.Write(buffer, offset, count);
		}

		public override void Flush()
		{
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			throw new NotSupportedException();
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException();
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}

		protected override void Dispose(bool disposing)
		{
			MemoryStream data = buffer;
			buffer = null;
			base.Dispose(disposing);
			if (disposing && data != null)
			{
				lzzby(handler, data.GetBuffer(), 0, (int)data.Length);
			}
		}

		public static void iyfpu(IAsnNode handler, byte[] data)
		{
			lzzby(handler, data, 0, data.Length);
		}

		/// <summary>
		/// The range must hold exactly one element; malformed, truncated or trailing data throws
		/// CryptographicException.
		/// </summary>
		public static void lzzby(IAsnNode handler, byte[] data, int offset, int count)
		{
			int consumed;
			try
			{
				consumed = ParseElement(handler, data, offset, offset + count, 0);
			}
			catch (AsnContentException e)
			{
				throw new CryptographicException("Invalid ASN.1 data.", e);
			}
			if (consumed != count)
			{
				throw new CryptographicException("Unexpected data after the ASN.1 element.");
			}
		}

		/// <summary>
		/// Throws unless the element has the expected type. SEQUENCE and SET must be constructed,
		/// and INTEGER, NULL and OBJECT IDENTIFIER primitive.
		/// </summary>
		public static void drxsh(AsnType expected, AsnType actual, bool constructed)
		{
			if (expected != actual)
			{
				throw new CryptographicException("Unexpected ASN.1 type.");
			}
			switch (expected)
			{
			case AsnType.axsqx:
			case AsnType.nsnhv:
				if (!constructed)
				{
					throw new CryptographicException("Unexpected ASN.1 encoding.");
				}
				break;
			case AsnType.nkdbr:
			case AsnType.xofxg:
			case (AsnType)6:
				if (constructed)
				{
					throw new CryptographicException("Unexpected ASN.1 encoding.");
				}
				break;
			}
		}

		/// <summary>
		/// Builds the DER encoding of a primitive universal element from its content.
		/// </summary>
		internal static byte[] Encapsulate(AsnType type, byte[] content)
		{
			AsnWriter writer = new AsnWriter(AsnEncodingRules.DER);
			writer.WriteOctetString(content);
			byte[] encoded = writer.Encode();
			encoded[0] = (byte)type;
			return encoded;
		}

		/// <summary>
		/// universalIndex is the position the element has if it is universal.
		/// </summary>
		private static int ParseElement(IAsnNode handler, byte[] data, int offset, int end, int universalIndex)
		{
			int contentOffset;
			int contentLength;
			int consumed;
			Asn1Tag tag = AsnDecoder.ReadEncodedValue(new ReadOnlySpan<byte>(data, offset, end - offset), AsnEncodingRules.BER, out contentOffset, out contentLength, out consumed);
			handler.kqhzt(TypeOf(tag), tag.IsConstructed, IndexOf(tag, universalIndex));
			bool raw = handler is qqcbn;
			if (raw)
			{
				handler.vlksc(data, offset, contentOffset);
			}
			int position = offset + contentOffset;
			int contentEnd = position + contentLength;
			if (tag.IsConstructed)
			{
				universalIndex = 0;
				while (position < contentEnd)
				{
					int childContentOffset;
					int childContentLength;
					int childConsumed;
					Asn1Tag childTag = AsnDecoder.ReadEncodedValue(new ReadOnlySpan<byte>(data, position, contentEnd - position), AsnEncodingRules.BER, out childContentOffset, out childContentLength, out childConsumed);
					IAsnNode child = handler.dmwqb(TypeOf(childTag), childTag.IsConstructed, IndexOf(childTag, universalIndex));
					if (child != null)
					{
						ParseElement(child, data, position, position + childConsumed, universalIndex);
					}
					else if (raw)
					{
						handler.vlksc(data, position, childConsumed);
					}
					if (childTag.TagClass == TagClass.Universal)
					{
						universalIndex++;
					}
					position += childConsumed;
				}
			}
			else if (contentLength > 0)
			{
				handler.vlksc(data, position, contentLength);
			}
			if (raw && offset + consumed > contentEnd)
			{
				// the end-of-contents octets of an indefinite length
				handler.vlksc(data, contentEnd, offset + consumed - contentEnd);
			}
			handler.iekrt();
			return consumed;
		}

		private static int IndexOf(Asn1Tag tag, int universalIndex)
		{
			if (tag.TagClass == TagClass.Universal)
			{
				return universalIndex;
			}
			return ((int)tag.TagClass << 9) | tag.TagValue;
		}

		private static AsnType TypeOf(Asn1Tag tag)
		{
			if (tag.TagClass == TagClass.Universal)
			{
				return (AsnType)tag.TagValue;
			}
			return (AsnType)(int)tag.TagClass;
		}
	}
}
