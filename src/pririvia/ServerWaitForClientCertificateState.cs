using Rebex.Net;
using Rebex.Net.Tls13;
using Rebex.Security.Certificates;

namespace pririvia
{
	/// <summary>
	/// The server that sent a CertificateRequest waits for the client's Certificate (RFC 8446,
	/// 4.4.2), which the parameters' verifier judges even when empty (the default verifier refuses
	/// an empty chain, so a certificate is required unless the verifier or the ValidatingCertificate
	/// handler accepts one), then for its CertificateVerify (4.4.3).
	/// </summary>
	internal class ServerWaitForClientCertificateState : gqvsh
	{
		public ServerWaitForClientCertificateState(atlwj owner, rwcgu channel, gqvsh previousState, HandshakeStateId id) : base(owner, channel, previousState, id)
		{
		}

		public override Tls13Result<HandshakeTransition> VisitCertificate(hvhzr message)
		{
			if (this.xpnyu != HandshakeStateId.epavb)
			{
				return this.Unexpected(message);
			}
			if (message.usmuj.Count != 0)
			{
				return DataflowFailure.iwfdv("ServerWaitForClientCertificateState - The certificate_request_context of the client's Certificate is not empty.");
			}
			uzttb certificates = this.uqytf.yjjtd;
			CertificateChain chain = new CertificateChain();
			if (message.uzkbw.Count > 0)
			{
				Optional<CertificateChain> parsed = certificates.jhelu(message.uzkbw);
				if (parsed.IsEmpty)
				{
					return DataflowFailure.wnpzp("ServerWaitForClientCertificateState - Cannot build the client's certificate chain.");
				}
				chain = parsed.GetValue();
			}
			TlsCertificateAcceptance acceptance = certificates.skbpj(chain, default(ServerName));
			if (acceptance != TlsCertificateAcceptance.Accept)
			{
				if (chain.LeafCertificate == null)
				{
					return DataflowFailure.dnghv("ServerWaitForClientCertificateState - The client sent no certificate.", Tls13AlertDescription.CertificateRequired, null);
				}
				return DataflowFailure.dnghv("ServerWaitForClientCertificateState - " + StringUtil.Format("Validation of Client Certificate failed with: {0}.", acceptance), TlsUtils.ToAlertDescription(acceptance), null);
			}
			this.jfnwm(message);
			if (chain.LeafCertificate == null)
			{
				return this.Go(this.Next(HandshakeStateId.vlthb));
			}
			this.kqyvz = chain;
			Optional<lbkas> session = this.uqytf.xqecj;
			if (session.HasValue)
			{
				session.GetValue().aypbj = new kozse(session.GetValue().aypbj.GetValue().rhmob, chain);
			}
			return this.Go(this.Next(HandshakeStateId.rwnqh));
		}

		protected override Tls13Result<HandshakeTransition> bitmh(qiibd certificateVerify)
		{
			if (this.xpnyu != HandshakeStateId.rwnqh)
			{
				return this.Unexpected(certificateVerify);
			}
			uzttb certificates = this.uqytf.yjjtd;
			TlsSignatureSchemeID scheme = certificateVerify.jlnjp;
			if (!this.Channel.Settings.veksk.bofex(scheme) || !certificates.trskg(scheme) || !certificates.pnrjp(this.kqyvz, scheme))
			{
				return DataflowFailure.iwfdv("ServerWaitForClientCertificateState - The client's CertificateVerify uses a signature scheme that was not requested or does not fit its certificate.");
			}
			ArraySlice<byte> transcriptHash = (ArraySlice<byte>)this.enxnb.GetValue().oydnr;
			if (!certificates.dvnrv(this.kqyvz.LeafCertificate, certificateVerify.ptjze, scheme, transcriptHash, ConnectionEnd.botwi))
			{
				return DataflowFailure.qsxhk("ServerWaitForClientCertificateState - Bad Client CertificateVerify.Signature.");
			}
			this.jfnwm(certificateVerify);
			return this.Go(this.Next(HandshakeStateId.vlthb));
		}
	}
}
