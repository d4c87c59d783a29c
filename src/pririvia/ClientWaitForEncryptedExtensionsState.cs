using System;

namespace pririvia
{
	/// <summary>
	/// The client waits for EncryptedExtensions (RFC 8446, 4.3.1) and keeps the ALPN protocol the
	/// server chose, which must be one the client offered; after a pre-shared key the server's
	/// Finished follows.
	/// </summary>
	internal class ClientWaitForEncryptedExtensionsState : gqvsh
	{
		public ClientWaitForEncryptedExtensionsState(atlwj owner, rwcgu channel, gqvsh previousState) : base(owner, channel, previousState, HandshakeStateId.vzwmw)
		{
		}

		public override Tls13Result<HandshakeTransition> VisitEncryptedExtensions(kybxk message)
		{
			if (message.fejid(ExtensionType.ifyos) || message.fejid(ExtensionType.bgixh) || message.fejid(ExtensionType.bdmnd))
			{
				return DataflowFailure.avcil("ClientWaitForEncryptedExtensionsState - EncryptedExtensions holds an extension of the ServerHello.");
			}
			Optional<TlsExtension> alpn = message.wxrpn(ExtensionType.ttuvh);
			if (alpn.HasValue)
			{
				ApplicationLayerProtocolNegotiationExtension selected = alpn.GetValue().As<ApplicationLayerProtocolNegotiationExtension>();
				Optional<TlsExtension> offered = this.edsnv.GetValue().wxrpn(ExtensionType.ttuvh);
				if (offered.IsEmpty || !selected.HasSelectedProtocol || Array.IndexOf(offered.GetValue().As<ApplicationLayerProtocolNegotiationExtension>().Protocols.qzdkg.ToArray(), selected.SelectedProtocol) < 0)
				{
					return DataflowFailure.iwfdv("ClientWaitForEncryptedExtensionsState - The server chose an ALPN protocol that was not offered.");
				}
				Optional<lbkas> session = this.uqytf.xqecj;
				if (session.HasValue)
				{
					session.GetValue().ceozc = selected.SelectedProtocol;
				}
			}
			this.jfnwm(message);
			return this.Go(this.Next(this.Channel.PskAccepted ? HandshakeStateId.fdkwt : HandshakeStateId.ywywh));
		}
	}
}
