namespace pririvia
{
	/// <summary>
	/// A TLS 1.3 handshake state. Each message hands itself to the method for its type.
	/// </summary>
	internal abstract class HandshakeState
	{
		/// <summary>
		/// The state id.
		/// </summary>
		public abstract HandshakeStateId xpnyu { get; }

		/// <summary>
		/// The role of this end of the connection.
		/// </summary>
		public abstract ConnectionEnd qsexj { get; }

		/// <summary>
		/// Enters the state with the outcome of the step that led to it.
		/// </summary>
		public abstract Tls13Result<HandshakeTransition> meivz(dextq message);

		/// <summary>
		/// The parameters the server chose for the ClientHello it received.
		/// </summary>
		public abstract Tls13Result<HandshakeTransition> cfnvz(ServerNegotiatedParams message);

		public abstract Tls13Result<HandshakeTransition> VisitClientHello(bnhng message);

		public abstract Tls13Result<HandshakeTransition> VisitServerHello(dqnuj message);

		public abstract Tls13Result<HandshakeTransition> VisitEncryptedExtensions(kybxk message);

		public abstract Tls13Result<HandshakeTransition> VisitCertificateRequest(ggiib message);

		public abstract Tls13Result<HandshakeTransition> VisitCertificate(hvhzr message);

		public abstract Tls13Result<HandshakeTransition> VisitCertificateVerify(qiibd message);

		public abstract Tls13Result<HandshakeTransition> VisitFinished(Tls13FinishedMessage message);

		public abstract Tls13Result<HandshakeTransition> VisitEndOfEarlyData(cwezp message);

		public abstract Tls13Result<HandshakeTransition> VisitNewSessionTicket(NewSessionTicketMessage message);

		public abstract Tls13Result<HandshakeTransition> VisitKeyUpdate(KeyUpdateMessage message);

		/// <summary>
		/// The client's start: make and send the ClientHello.
		/// </summary>
		public abstract Tls13Result<HandshakeTransition> VisitClientStart(wvcwy message);

		/// <summary>
		/// The server's start: wait for the ClientHello.
		/// </summary>
		public abstract Tls13Result<HandshakeTransition> VisitServerStart(kggoj message);

		/// <summary>
		/// A request of this end to update its sending keys.
		/// </summary>
		public abstract Tls13Result<HandshakeTransition> VisitKeyUpdateRequest(dntlj message);

		/// <summary>
		/// A request of the server to send a NewSessionTicket.
		/// </summary>
		public abstract Tls13Result<HandshakeTransition> VisitTicketRequest(kjcgq message);

		/// <summary>
		/// Nothing was read yet.
		/// </summary>
		public abstract Tls13Result<HandshakeTransition> VisitEmpty(tflqt message);
	}
}
