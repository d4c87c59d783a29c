namespace pririvia
{
	/// <summary>
	/// A TLS 1.3 handshake state. Each message hands itself to the method for its type.
	/// </summary>
	internal abstract class nzyoa
	{
		/// <summary>
		/// The state id.
		/// </summary>
		public abstract kpxxc xpnyu { get; }

		/// <summary>
		/// The role of this end of the connection.
		/// </summary>
		public abstract ConnectionEnd qsexj { get; }

		/// <summary>
		/// Enters the state with the outcome of the step that led to it.
		/// </summary>
		public abstract flzud<rmjbh> meivz(dextq message);

		/// <summary>
		/// The parameters the server chose for the ClientHello it received.
		/// </summary>
		public abstract flzud<rmjbh> cfnvz(ServerNegotiatedParams message);

		public abstract flzud<rmjbh> VisitClientHello(bnhng message);

		public abstract flzud<rmjbh> VisitServerHello(dqnuj message);

		public abstract flzud<rmjbh> VisitEncryptedExtensions(kybxk message);

		public abstract flzud<rmjbh> VisitCertificateRequest(ggiib message);

		public abstract flzud<rmjbh> VisitCertificate(hvhzr message);

		public abstract flzud<rmjbh> VisitCertificateVerify(qiibd message);

		public abstract flzud<rmjbh> VisitFinished(Tls13FinishedMessage message);

		public abstract flzud<rmjbh> VisitEndOfEarlyData(cwezp message);

		public abstract flzud<rmjbh> VisitNewSessionTicket(NewSessionTicketMessage message);

		public abstract flzud<rmjbh> VisitKeyUpdate(KeyUpdateMessage message);

		/// <summary>
		/// The client's start: make and send the ClientHello.
		/// </summary>
		public abstract flzud<rmjbh> VisitClientStart(wvcwy message);

		/// <summary>
		/// The server's start: wait for the ClientHello.
		/// </summary>
		public abstract flzud<rmjbh> VisitServerStart(kggoj message);

		/// <summary>
		/// A request of this end to update its sending keys.
		/// </summary>
		public abstract flzud<rmjbh> VisitKeyUpdateRequest(dntlj message);

		/// <summary>
		/// A request of the server to send a NewSessionTicket.
		/// </summary>
		public abstract flzud<rmjbh> VisitTicketRequest(kjcgq message);

		/// <summary>
		/// Nothing was read yet.
		/// </summary>
		public abstract flzud<rmjbh> VisitEmpty(tflqt message);
	}
}
