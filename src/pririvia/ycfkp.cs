namespace pririvia
{
	/// <summary>
	/// Writers of the ClientHello extensions of TLS 1.2 and older that carry names or padding.
	/// </summary>
	internal static class ycfkp
	{
		/// <summary>
		/// Writes the application_layer_protocol_negotiation extension (16) with the protocols in
		/// preference order.
		/// </summary>
		public static void neadq(PacketStream writer, string[] protocols)
		{
			byte[][] names = new byte[protocols.Length][];
			int listLength = 0;
			for (int i = 0; i < protocols.Length; i++)
			{
				names[i] = Rebex.EncodingTools.UTF8.GetBytes(protocols[i]);
				listLength += 1 + names[i].Length;
			}
			writer.WriteUInt16(16); // extension type
			writer.WriteUInt16((ushort)(listLength + 2)); // extension length
			writer.WriteUInt16((ushort)listLength); // protocol name list length
			foreach (byte[] name in names)
			{
				writer.zzlll((byte)name.Length);
				writer.WriteBytes(name);
			}
		}

		/// <summary>
		/// Writes the server_name extension (0) with one host name.
		/// </summary>
		public static void iqmkn(PacketStream writer, string serverName)
		{
			byte[] name = Rebex.EncodingTools.ASCII.GetBytes(serverName);
			writer.WriteUInt16(0); // extension type
			writer.WriteUInt16((ushort)(name.Length + 5)); // extension length
			writer.WriteUInt16((ushort)(name.Length + 3)); // server name list length
			writer.zzlll(0); // name type (host_name)
			writer.WriteUInt16((ushort)name.Length);
			writer.WriteBytes(name);
		}

		/// <summary>
		/// Writes the status_request extension (5) asking for an OCSP response, with no responder
		/// IDs and no request extensions.
		/// </summary>
		public static void qidhw(PacketStream writer)
		{
			writer.WriteUInt16(5); // extension type
			writer.WriteUInt16(5); // extension length
			writer.zzlll(1); // status type (ocsp)
			writer.WriteUInt16(0); // responder ID list length
			writer.WriteUInt16(0); // request extensions length
		}

		/// <summary>
		/// Writes the padding extension (21) so that it takes exactly <paramref name="length"/> bytes,
		/// its 4-byte header included.
		/// </summary>
		public static void ckzez(PacketStream writer, int length)
		{
			writer.WriteUInt16(21); // extension type
			writer.WriteUInt16((ushort)(length - 4)); // extension length
			writer.vnakw(length - 4);
		}
	}
}
