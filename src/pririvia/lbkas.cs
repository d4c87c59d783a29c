namespace pririvia
{
	/// <summary>
	/// The state of a TLS 1.3 session that the handshake fills in: the agreed cipher, the
	/// certificates, the ALPN protocol and the ticket for resumption.
	/// </summary>
	internal interface lbkas
	{
		/// <summary>
		/// The channel id.
		/// </summary>
		int kzjcf { get; set; }

		/// <summary>
		/// The maximum early data size.
		/// </summary>
		System.Nullable<int> vpeow { get; set; }

		/// <summary>
		/// The certificate chains of both ends.
		/// </summary>
		Optional<kozse> aypbj { get; set; }

		/// <summary>
		/// The agreed cipher.
		/// </summary>
		Optional<Rebex.Net.TlsCipher> coorl { get; set; }

		fzisp<PskSessionTicket> mbvqh { get; set; }

		/// <summary>
		/// The session ticket for resumption.
		/// </summary>
		PskSessionTicket aotnq { get; set; }

		/// <summary>
		/// Whether the handshake completed.
		/// </summary>
		bool edgfi { get; }

		/// <summary>
		/// The agreed ALPN protocol.
		/// </summary>
		string ceozc { get; set; }

		/// <summary>
		/// The server's certificate as received.
		/// </summary>
		ArraySlice<byte> aanjd { get; set; }

		/// <summary>
		/// Marks the handshake completed; true only for the call that did.
		/// </summary>
		bool ogbzv();

		/// <summary>
		/// Marks the handshake not completed; true only for the call that did.
		/// </summary>
		bool zxokt();
	}
}
