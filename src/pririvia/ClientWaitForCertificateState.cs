
namespace pririvia
{
	/// <summary>
	/// The client waits for the server's Certificate (RFC 8446, 4.4.2), before which the server
	/// may ask for the client's with a CertificateRequest (4.3.2), unless it asked already.
	/// </summary>
	internal class ClientWaitForCertificateState : gqvsh
	{
		public ClientWaitForCertificateState(atlwj owner, rwcgu channel, gqvsh previousState, HandshakeStateId id) : base(owner, channel, previousState, id)
		{
		}

		public override Tls13Result<HandshakeTransition> VisitCertificateRequest(ggiib message)
		{
			if (this.xpnyu != HandshakeStateId.ywywh)
			{
				return this.Unexpected(message);
			}
			if (message.iyahv.Count != 0)
			{
				return DataflowFailure.iwfdv("ClientWaitForCertificateState - The certificate_request_context of a handshake CertificateRequest is not empty.");
			}
			if (message.wxrpn(ExtensionType.nvxap).IsEmpty)
			{
				return DataflowFailure.dnghv("ClientWaitForCertificateState - CertificateRequest has no signature_algorithms.", Tls13AlertDescription.MissingExtension, null);
			}
			this.jfnwm(message);
			return this.Go(this.Next(HandshakeStateId.fxjnp));
		}

		public override Tls13Result<HandshakeTransition> VisitCertificate(hvhzr message)
		{
			if (message.uzkbw.Count == 0)
			{
				return DataflowFailure.dnghv("ClientWaitForCertificateState - The server sent no certificate.", Tls13AlertDescription.DecodeError, null);
			}
			if (message.usmuj.Count != 0)
			{
				return DataflowFailure.iwfdv("ClientWaitForCertificateState - The certificate_request_context of the server's Certificate is not empty.");
			}
			Optional<lbkas> session = this.uqytf.xqecj;
			if (session.HasValue)
			{
				session.GetValue().aanjd = message.uzkbw[0].Certificate;
			}
			this.jfnwm(message);
			return this.Go(this.Next(HandshakeStateId.qmhch));
		}
	}
}
