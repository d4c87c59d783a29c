namespace pririvia
{
	/// <summary>
	/// Reads handshake messages from the bytes of handshake records, which may hold several
	/// messages or part of one. The result holds the message read and the bytes after it, or, when
	/// the message is not complete yet, the header read so far and the bytes to keep for the next
	/// call.
	/// </summary>
	internal interface repnk
	{
		/// <summary>
		/// Reads a message from bytes that start with its header.
		/// </summary>
		tujim<Tls13HandshakeMessage> pnvjz(ArraySlice<byte> data);

		/// <summary>
		/// Reads the body of a message whose header has been read.
		/// </summary>
		tujim<Tls13HandshakeMessage> yqgco(ArraySlice<byte> data, vsylb header);
	}
}
