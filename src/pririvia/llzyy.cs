using HandshakeType = Rebex.Net.HandshakeType;
using System;
using System.Collections.Generic;
using Rebex.Net.Tls13;

namespace pririvia
{
	/// <summary>
	/// Reads handshake messages of any type through the reader for each type. A message of a type
	/// with no reader throws Tls13Exception with the unexpected_message alert.
	/// </summary>
	internal class llzyy : repnk
	{
		private readonly Dictionary<HandshakeType, repnk> readers;

		public llzyy(Dictionary<HandshakeType, repnk> readers, onidu versions, momci buffers)
		{
			if (readers == null)
			{
				throw new ArgumentNullException("readers");
			}
			this.readers = readers;
		}

		public tujim<Tls13HandshakeMessage> pnvjz(ArraySlice<byte> data)
		{
			Optional<vsylb> header = HandshakeMessageReader<Tls13HandshakeMessage>.ReadHeader(data);
			if (header.IsEmpty)
			{
				return new tujim<Tls13HandshakeMessage>(header, data);
			}
			return this.yqgco(data.Skip(vsylb.HeaderLength), header.GetValue());
		}

		public tujim<Tls13HandshakeMessage> yqgco(ArraySlice<byte> data, vsylb header)
		{
			repnk reader;
			if (!this.readers.TryGetValue(header.ooixu, out reader))
			{
				throw new Tls13Exception(StringUtil.Format("Unexpected handshake message type {0}.", (byte)header.ooixu), new Tls13Alert(Tls13AlertLevel.Fatal, Tls13AlertDescription.UnexpectedMessage));
			}
			return reader.yqgco(data, header);
		}
	}
}
