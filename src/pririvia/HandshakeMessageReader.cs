using HandshakeType = Rebex.Net.HandshakeType;
using System;
using Rebex.Net.Tls13;

namespace pririvia
{
	/// <summary>
	/// Reads handshake messages of one type. A body that runs short of its fields, or has bytes
	/// left after them, throws Tls13SyntaxException; an extension that appears twice in a block
	/// throws Tls13SemanticException.
	/// </summary>
	internal abstract class HandshakeMessageReader<T0> : repnk where T0 : Tls13HandshakeMessage
	{
		public const string InvalidMessageFormat = "Invalid {0} message.";

		private readonly momci readers;

		protected HandshakeMessageReader(onidu versions, momci readers)
		{
			if (versions == null)
			{
				throw new ArgumentNullException("versions");
			}
			if (readers == null)
			{
				throw new ArgumentNullException("readers");
			}
			this.readers = readers;
		}

		/// <summary>
		/// The type of the messages read.
		/// </summary>
		protected abstract HandshakeType MessageType { get; }

		/// <summary>
		/// Reads the fields of the body; encoded is the whole message, header included.
		/// </summary>
		protected abstract T0 Read(BigEndianDataReader reader, ArraySlice<byte> encoded);

		public tujim<Tls13HandshakeMessage> pnvjz(ArraySlice<byte> data)
		{
			Optional<vsylb> header = ReadHeader(data);
			if (header.IsEmpty)
			{
				return new tujim<Tls13HandshakeMessage>(header, data);
			}
			return this.yqgco(data.Skip(vsylb.HeaderLength), header.GetValue());
		}

		public tujim<Tls13HandshakeMessage> yqgco(ArraySlice<byte> data, vsylb header)
		{
			if (header.ooixu != this.MessageType)
			{
				throw new ArgumentException("The header is not of a " + this.MessageType + " message.", "header");
			}
			if (data.Count < header.Length)
			{
				return new tujim<Tls13HandshakeMessage>(header, data);
			}
			byte[] encoded = new byte[vsylb.HeaderLength + header.Length];
			encoded[0] = (byte)header.ooixu;
			encoded[1] = (byte)(header.Length >> 16);
			encoded[2] = (byte)(header.Length >> 8);
			encoded[3] = (byte)header.Length;
			data.Slice(0, header.Length).CopyTo(new ArraySlice<byte>(encoded, vsylb.HeaderLength, header.Length));
			T0 message;
			using (BigEndianDataReader reader = this.readers.eavur(new ArraySlice<byte>(encoded, vsylb.HeaderLength, header.Length)))
			{
				try
				{
					message = this.Read(reader, encoded);
				}
				catch (InvalidOperationException ex)
				{
					throw new Tls13SyntaxException(StringUtil.Format(InvalidMessageFormat, this.MessageType), ex);
				}
				if (!gmdog.wsobb(reader))
				{
					message.Dispose();
					throw new Tls13SyntaxException(StringUtil.Format(InvalidMessageFormat, this.MessageType));
				}
			}
			return new tujim<Tls13HandshakeMessage>((Tls13HandshakeMessage)message, data.Skip(header.Length));
		}

		/// <summary>
		/// Reads a message header, or returns none while fewer than four bytes are there.
		/// </summary>
		public static Optional<vsylb> ReadHeader(ArraySlice<byte> data)
		{
			if (data.Count < vsylb.HeaderLength)
			{
				return Optional<vsylb>.None;
			}
			return new vsylb((HandshakeType)data[0], (int)new usbcb(data[3], data[2], data[1]));
		}

		/// <summary>
		/// Reads a vector with a one-byte length.
		/// </summary>
		protected static ArraySlice<byte> ReadVector8(BigEndianDataReader reader)
		{
			return reader.pcoid(reader.chgzi());
		}

		/// <summary>
		/// Reads a vector with a two-byte length.
		/// </summary>
		protected static ArraySlice<byte> ReadVector16(BigEndianDataReader reader)
		{
			return reader.pcoid(reader.ReadUInt16());
		}

		/// <summary>
		/// Reads an extensions block into a new collection; role is the type of the message (or
		/// Certificate for the block of a certificate entry).
		/// </summary>
		protected static rkqxa ReadExtensions(BigEndianDataReader reader, HandshakeType role)
		{
			int end = reader.ReadUInt16() + reader.nkkoq;
			if (end > reader.kmzrg)
			{
				throw new InvalidOperationException("Not enough data.");
			}
			TlsExtensionCollection extensions = TlsExtensionCollection.Rent();
			try
			{
				while (reader.nkkoq < end)
				{
					ExtensionType type = (ExtensionType)reader.ReadUInt16();
					int length = reader.ReadUInt16();
					if (reader.nkkoq + length > end)
					{
						throw new InvalidOperationException("Not enough data.");
					}
					reader.nkkoq -= 2;
					extensions.AddUnique(TlsExtension.Create(type, reader.pcoid(2 + length), role));
				}
			}
			catch
			{
				extensions.Dispose();
				throw;
			}
			return extensions;
		}
	}
}
