namespace pririvia
{
	/// <summary>
	/// Writes a handshake message of one kind: the header from the message, then the body.
	/// </summary>
	internal abstract class rzeio<T0> where T0 : Tls13HandshakeMessage
	{
		/// <summary>
		/// Writes the body of the message.
		/// </summary>
		protected abstract void pqyon(PacketStream writer, T0 value);

		/// <summary>
		/// Returns the encoded message, header included. The header carries the length the message
		/// states, so a body that the writer shortens keeps the header of the whole message.
		/// </summary>
		public ArraySlice<byte> Write(T0 value)
		{
			if (value == null)
			{
				throw new System.ArgumentNullException("value");
			}
			using (PacketStream writer = lcclm.frcfx.jdilj())
			{
				vsylb header = value.naimd;
				writer.zzlll((byte)header.ooixu);
				ayice.bolqp(writer, (usbcb)header.Length);
				this.pqyon(writer, value);
				return writer.bsiil();
			}
		}

		/// <summary>
		/// Writes an extensions block: its two-byte length and the extensions in order.
		/// </summary>
		protected static void xgsnu(PacketStream writer, rkqxa extensions)
		{
			writer.WriteUInt16((ushort)extensions.aiybo());
			foreach (TlsExtension extension in extensions.vgore)
			{
				extension.Encode(writer);
			}
		}
	}
}
