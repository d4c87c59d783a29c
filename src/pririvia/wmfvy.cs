/*
 * Processes the server's CertificateVerify message on the client side of a TLS 1.3 handshake and
 * then moves the handshake to its next state. The override bitmh chains its steps through
 * Tls13ResultHelper, and each step is handed the value built by the step before it.
 * ParseCertificate runs first: it checks the signature scheme, builds and verifies the server
 * chain, attaches any OCSP response and checks the signature. After it come jfnwm,
 * StoreServerCertificate, UpdateCipherSignatureAlgorithm and the creation of a state with id
 * fdkwt. The injected certificate service and the connection info object are shared by these
 * steps, and two of them rewrite fields of that connection info.
 */
using TlsUtils = Rebex.Net.Tls13.TlsUtils;
using TlsExtension = pririvia.TlsExtension;
using System;
using Rebex;
using Rebex.Net;
using Rebex.Security.Certificates;

namespace pririvia
{
	/// <summary>
	/// A handshake state object registered under HandshakeStateId.qmhch that holds the certificate
	/// service and the connection info it works on.
	/// </summary>
	internal class wmfvy : gqvsh
	{
		/// <summary>
		/// Both extra dependencies are checked for null before anything is stored, so a bad call
		/// fails at construction rather than midway through the handshake. The base constructor
		/// receives channel before previousState, which is the reverse of this constructor's own
		/// parameter order.
		/// </summary>
		public wmfvy(atlwj owner, gqvsh previousState, rwcgu channel, uzttb certificateService, lbkas tlsConnectionInfo) : base(owner, channel, previousState, HandshakeStateId.qmhch)
		{
			if (certificateService == null)
			{
				throw new ArgumentNullException("certificateService");
			}
			if (tlsConnectionInfo == null)
			{
				throw new ArgumentNullException("tlsConnectionInfo");
			}
			this.certificateService = certificateService;
			this.tlsConnectionInfo = tlsConnectionInfo;
		}

		/// <summary>
		/// The nested generic tuples (ylzzy, msxpw, ggfve, hrnst) only grow step by step as each
		/// stage appends its value. The chain runs in this order: ParseCertificate, jfnwm,
		/// StoreServerCertificate, UpdateCipherSignatureAlgorithm, then the next state is built.
		/// Only the chain and the final HandshakeState are read back out of the tuples.
		/// </summary>
		protected override pririvia.Tls13Result<pririvia.HandshakeTransition> bitmh(qiibd certificateVerify)
		{
			return pririvia.Tls13ResultHelper.xrvzh<pririvia.hrnst<pririvia.ggfve<pririvia.msxpw<pririvia.ylzzy<CertificateChain, pririvia.Tls13HandshakeMessage>, pririvia.VoidResult>, pririvia.VoidResult>, pririvia.HandshakeState>, pririvia.HandshakeTransition>(
				pririvia.Tls13ResultHelper.xrvzh<pririvia.ggfve<pririvia.msxpw<pririvia.ylzzy<CertificateChain, pririvia.Tls13HandshakeMessage>, pririvia.VoidResult>, pririvia.VoidResult>, pririvia.hrnst<pririvia.ggfve<pririvia.msxpw<pririvia.ylzzy<CertificateChain, pririvia.Tls13HandshakeMessage>, pririvia.VoidResult>, pririvia.VoidResult>, pririvia.HandshakeState>>(
					pririvia.Tls13ResultHelper.mhmwv<pririvia.msxpw<pririvia.ylzzy<CertificateChain, pririvia.Tls13HandshakeMessage>, pririvia.VoidResult>, pririvia.VoidResult, pririvia.ggfve<pririvia.msxpw<pririvia.ylzzy<CertificateChain, pririvia.Tls13HandshakeMessage>, pririvia.VoidResult>, pririvia.VoidResult>>(
						pririvia.Tls13ResultHelper.mhmwv<pririvia.ylzzy<CertificateChain, pririvia.Tls13HandshakeMessage>, pririvia.VoidResult, pririvia.msxpw<pririvia.ylzzy<CertificateChain, pririvia.Tls13HandshakeMessage>, pririvia.VoidResult>>(
							pririvia.Tls13ResultHelper.mhmwv<CertificateChain, pririvia.Tls13HandshakeMessage, pririvia.ylzzy<CertificateChain, pririvia.Tls13HandshakeMessage>>(
								this.ParseCertificate(certificateVerify),
								new pririvia.shihk<CertificateChain, pririvia.Tls13Result<pririvia.Tls13HandshakeMessage>>(delegate(CertificateChain chain)
								{
									// jfnwm is called only from inside the step that follows
									// ParseCertificate, so it receives the same certificateVerify
									// message after the chain has been built.
									return this.jfnwm(certificateVerify);
								}),
								(CertificateChain chain, pririvia.Tls13HandshakeMessage next) => new pririvia.ylzzy<CertificateChain, pririvia.Tls13HandshakeMessage>(chain, next)),
							new pririvia.shihk<pririvia.ylzzy<CertificateChain, pririvia.Tls13HandshakeMessage>, pririvia.Tls13Result<pririvia.VoidResult>>(delegate(pririvia.ylzzy<CertificateChain, pririvia.Tls13HandshakeMessage> previous)
							{
								// qjgde is the CertificateChain half of the ylzzy pair, because
								// StoreServerCertificate accepts only a CertificateChain.
								return this.StoreServerCertificate(previous.qjgde);
							}),
							(pririvia.ylzzy<CertificateChain, pririvia.Tls13HandshakeMessage> previous, pririvia.VoidResult unit) => new pririvia.msxpw<pririvia.ylzzy<CertificateChain, pririvia.Tls13HandshakeMessage>, pririvia.VoidResult>(previous, unit)),
						new pririvia.shihk<pririvia.msxpw<pririvia.ylzzy<CertificateChain, pririvia.Tls13HandshakeMessage>, pririvia.VoidResult>, pririvia.Tls13Result<pririvia.VoidResult>>(delegate(pririvia.msxpw<pririvia.ylzzy<CertificateChain, pririvia.Tls13HandshakeMessage>, pririvia.VoidResult> previous)
						{
							// The scheme is read again from certificateVerify.jlnjp rather than
							// carried through the tuple, since the message is captured by the
							// closure.
							return this.UpdateCipherSignatureAlgorithm(certificateVerify.jlnjp);
						}),
						(pririvia.msxpw<pririvia.ylzzy<CertificateChain, pririvia.Tls13HandshakeMessage>, pririvia.VoidResult> previous, pririvia.VoidResult unit) => new pririvia.ggfve<pririvia.msxpw<pririvia.ylzzy<CertificateChain, pririvia.Tls13HandshakeMessage>, pririvia.VoidResult>, pririvia.VoidResult>(previous, unit)),
					new pririvia.shihk<pririvia.ggfve<pririvia.msxpw<pririvia.ylzzy<CertificateChain, pririvia.Tls13HandshakeMessage>, pririvia.VoidResult>, pririvia.VoidResult>, pririvia.hrnst<pririvia.ggfve<pririvia.msxpw<pririvia.ylzzy<CertificateChain, pririvia.Tls13HandshakeMessage>, pririvia.VoidResult>, pririvia.VoidResult>, pririvia.HandshakeState>>(delegate(pririvia.ggfve<pririvia.msxpw<pririvia.ylzzy<CertificateChain, pririvia.Tls13HandshakeMessage>, pririvia.VoidResult>, pririvia.VoidResult> previous)
					{
						// The next state is created with id fdkwt from the current state and
						// uqytf. HandshakeTransition later wraps keyot, which is the
						// HandshakeState half of hrnst.
						return new pririvia.hrnst<pririvia.ggfve<pririvia.msxpw<pririvia.ylzzy<CertificateChain, pririvia.Tls13HandshakeMessage>, pririvia.VoidResult>, pririvia.VoidResult>, pririvia.HandshakeState>(previous, this.wzqxg.iobgr(this, HandshakeStateId.fdkwt, this.uqytf));
					})),
				new pririvia.shihk<pririvia.hrnst<pririvia.ggfve<pririvia.msxpw<pririvia.ylzzy<CertificateChain, pririvia.Tls13HandshakeMessage>, pririvia.VoidResult>, pririvia.VoidResult>, pririvia.HandshakeState>, pririvia.HandshakeTransition>((pririvia.hrnst<pririvia.ggfve<pririvia.msxpw<pririvia.ylzzy<CertificateChain, pririvia.Tls13HandshakeMessage>, pririvia.VoidResult>, pririvia.VoidResult>, pririvia.HandshakeState> previous) => new pririvia.HandshakeTransition(previous.keyot)));
		}

		/// <summary>
		/// When coorl is empty, nothing changes and the method still reports success.
		/// </summary>
		private pririvia.Tls13Result<pririvia.VoidResult> UpdateCipherSignatureAlgorithm(TlsSignatureSchemeID signatureAlgorithm)
		{
			if (this.tlsConnectionInfo.coorl.HasValue)
			{
				// The signature scheme is mapped to a key algorithm by TlsUtils.ToKeyAlgorithm,
				// and the result of pweuj replaces the whole coorl value.
				this.tlsConnectionInfo.coorl = this.tlsConnectionInfo.coorl.GetValue().pweuj(TlsUtils.ToKeyAlgorithm(signatureAlgorithm));
			}
			return pririvia.VoidResult.tayck;
		}

		/// <summary>
		/// Returns chain.sdusw() rather than the built chain itself, because the finally block
		/// disposes that chain whatever the outcome.
		/// </summary>
		private pririvia.Tls13Result<CertificateChain> ParseCertificate(qiibd certificateVerify)
		{
			// GetValue is called on the stored PseudoClientStartHandshake message, the ClientHello
			// and the Certificate message without checking IsEmpty first. All three are therefore
			// required to exist by the time this state runs.
			wvcwy state = base.dcxdw<wvcwy>(HandshakeType.PseudoClientStartHandshake).GetValue();
			pririvia.Optional<bnhng> clientHelloOption = this.edsnv;
			bnhng clientHello = clientHelloOption.GetValue();
			pririvia.Optional<hvhzr> certificateOption = base.dcxdw<hvhzr>(HandshakeType.Certificate);
			hvhzr certificateMessage = certificateOption.GetValue();
			jlhvt settings = state.fkcdy;
			TlsSignatureSchemeID signatureAlgorithm = certificateVerify.jlnjp;
			pririvia.Optional<TlsExtension> extension = clientHello.wxrpn(ExtensionType.nvxap);
			// The list of offered schemes comes from the ClientHello extension nvxap, read as
			// jtygs.
			pririvia.ArraySlice<TlsSignatureSchemeID> offeredAlgorithms = extension.GetValue().As<jtygs>().ybgyw;
			// The lambda compares each offered scheme with the one used in CertificateVerify by
			// equality. For example, with offers A and B and a message using C, no entry matches
			// and the not-offered failure is returned.
			if (!offeredAlgorithms.fivkg((TlsSignatureSchemeID algorithm) => algorithm == signatureAlgorithm))
			{
				return pririvia.DataflowFailure.iwfdv("ClientWaitForCertificateVerifyState/parseCertificate  - CertificateVerify signature uses signature algorithm which is not allowed by the ClientHello-SignatureAlgorithms extension.");
			}
			// Even a scheme that was offered must also pass the certificate service's trskg check.
			if (!this.certificateService.trskg(signatureAlgorithm))
			{
				return pririvia.DataflowFailure.iwfdv("ClientWaitForCertificateVerifyState/parseCertificate  - CertificateVerify signature uses signature algorithm which is not allowed by TLS 1.3 protocol.");
			}
			// The chain is built from the Certificate message's uzkbw. When jhelu yields nothing,
			// the method fails before any chain exists to dispose.
			pririvia.Optional<CertificateChain> chainOption = this.certificateService.jhelu(certificateMessage.uzkbw);
			if (chainOption.IsEmpty)
			{
				return pririvia.DataflowFailure.wnpzp("ClientWaitForCertificateVerifyState/parseCertificate  - Cannot build valid certificate chain.");
			}
			CertificateChain chain = chainOption.GetValue();
			pririvia.Tls13Result<CertificateChain> result;
			try
			{
				// pnrjp checks the chain against the scheme. A false result sets the failure
				// without running the OCSP, verification or signature steps.
				if (!this.certificateService.pnrjp(chain, signatureAlgorithm))
				{
					result = pririvia.DataflowFailure.iwfdv("ClientWaitForCertificateVerifyState/parseCertificate  - CertificateVerify signature uses signature algorithm which is not compatible with the provided certificate's public key.");
				}
				else
				{
					// The inner chain runs in this order: attach the OCSP response, then
					// VerifyCertificate, then fetch the signed content, then ValidateSignature,
					// then produce chain.sdusw(). Attaching first means chain[0] already carries
					// the response when skbpj sees the chain.
					result = pririvia.Tls13ResultHelper.xrvzh<pririvia.lluwk<pririvia.ptoqe<pririvia.jyjfw<pririvia.hdgei<pririvia.VoidResult, pririvia.VoidResult>, pririvia.yamrj>, pririvia.VoidResult>, CertificateChain>, CertificateChain>(
						pririvia.Tls13ResultHelper.xrvzh<pririvia.ptoqe<pririvia.jyjfw<pririvia.hdgei<pririvia.VoidResult, pririvia.VoidResult>, pririvia.yamrj>, pririvia.VoidResult>, pririvia.lluwk<pririvia.ptoqe<pririvia.jyjfw<pririvia.hdgei<pririvia.VoidResult, pririvia.VoidResult>, pririvia.yamrj>, pririvia.VoidResult>, CertificateChain>>(
							pririvia.Tls13ResultHelper.mhmwv<pririvia.jyjfw<pririvia.hdgei<pririvia.VoidResult, pririvia.VoidResult>, pririvia.yamrj>, pririvia.VoidResult, pririvia.ptoqe<pririvia.jyjfw<pririvia.hdgei<pririvia.VoidResult, pririvia.VoidResult>, pririvia.yamrj>, pririvia.VoidResult>>(
								pririvia.Tls13ResultHelper.xrvzh<pririvia.hdgei<pririvia.VoidResult, pririvia.VoidResult>, pririvia.jyjfw<pririvia.hdgei<pririvia.VoidResult, pririvia.VoidResult>, pririvia.yamrj>>(
									pririvia.Tls13ResultHelper.mhmwv<pririvia.VoidResult, pririvia.VoidResult, pririvia.hdgei<pririvia.VoidResult, pririvia.VoidResult>>(
										this.TryAssociateOcspResponseWithCertificate(certificateMessage, chain),
										new pririvia.shihk<pririvia.VoidResult, pririvia.Tls13Result<pririvia.VoidResult>>((pririvia.VoidResult unit) => this.VerifyCertificate(this.certificateService, certificateMessage, chain, settings.lqxkc)),
										(pririvia.VoidResult first, pririvia.VoidResult second) => new pririvia.hdgei<pririvia.VoidResult, pririvia.VoidResult>(first, second)),
									new pririvia.shihk<pririvia.hdgei<pririvia.VoidResult, pririvia.VoidResult>, pririvia.jyjfw<pririvia.hdgei<pririvia.VoidResult, pririvia.VoidResult>, pririvia.yamrj>>(delegate(pririvia.hdgei<pririvia.VoidResult, pririvia.VoidResult> previous)
									{
										// oydnr of enxnb is the value later cast to
										// ArraySlice<byte> and passed to ValidateSignature as the
										// signed content.
										return new pririvia.jyjfw<pririvia.hdgei<pririvia.VoidResult, pririvia.VoidResult>, pririvia.yamrj>(previous, this.enxnb.GetValue().oydnr);
									})),
								new pririvia.shihk<pririvia.jyjfw<pririvia.hdgei<pririvia.VoidResult, pririvia.VoidResult>, pririvia.yamrj>, pririvia.Tls13Result<pririvia.VoidResult>>((pririvia.jyjfw<pririvia.hdgei<pririvia.VoidResult, pririvia.VoidResult>, pririvia.yamrj> previous) => this.ValidateSignature(chain, certificateVerify, (pririvia.ArraySlice<byte>)previous.sygkw)),
								(pririvia.jyjfw<pririvia.hdgei<pririvia.VoidResult, pririvia.VoidResult>, pririvia.yamrj> previous, pririvia.VoidResult unit) => new pririvia.ptoqe<pririvia.jyjfw<pririvia.hdgei<pririvia.VoidResult, pririvia.VoidResult>, pririvia.yamrj>, pririvia.VoidResult>(previous, unit)),
							new pririvia.shihk<pririvia.ptoqe<pririvia.jyjfw<pririvia.hdgei<pririvia.VoidResult, pririvia.VoidResult>, pririvia.yamrj>, pririvia.VoidResult>, pririvia.lluwk<pririvia.ptoqe<pririvia.jyjfw<pririvia.hdgei<pririvia.VoidResult, pririvia.VoidResult>, pririvia.yamrj>, pririvia.VoidResult>, CertificateChain>>((pririvia.ptoqe<pririvia.jyjfw<pririvia.hdgei<pririvia.VoidResult, pririvia.VoidResult>, pririvia.yamrj>, pririvia.VoidResult> previous) => new pririvia.lluwk<pririvia.ptoqe<pririvia.jyjfw<pririvia.hdgei<pririvia.VoidResult, pririvia.VoidResult>, pririvia.yamrj>, pririvia.VoidResult>, CertificateChain>(previous, chain.sdusw()))),
						new pririvia.shihk<pririvia.lluwk<pririvia.ptoqe<pririvia.jyjfw<pririvia.hdgei<pririvia.VoidResult, pririvia.VoidResult>, pririvia.yamrj>, pririvia.VoidResult>, CertificateChain>, CertificateChain>((pririvia.lluwk<pririvia.ptoqe<pririvia.jyjfw<pririvia.hdgei<pririvia.VoidResult, pririvia.VoidResult>, pririvia.yamrj>, pririvia.VoidResult>, CertificateChain> previous) => previous.vgvur));
				}
			}
			finally
			{
				if (chain != null)
				{
					((IDisposable)chain).Dispose();
				}
			}
			// result is assigned on both branches of the try, so it is always set once the finally
			// block has run.
			return result;
		}

		/// <summary>
		/// chain.sdusw() is called twice, once for kqyvz and once for the connection info, so the
		/// two places get separate results of that call.
		/// </summary>
		private pririvia.Tls13Result<pririvia.VoidResult> StoreServerCertificate(CertificateChain chain)
		{
			this.kqyvz = chain.sdusw();
			// The new kozse keeps the current aypbj's rhmob, passed through zoozl.nzpfb and
			// zoozl.ujuae, and pairs it with the new server chain.
			this.tlsConnectionInfo.aypbj = new kozse(zoozl.ujuae<CertificateChain>(zoozl.nzpfb<kozse, pririvia.Optional<CertificateChain>>(this.tlsConnectionInfo.aypbj, (kozse info) => info.rhmob)), chain.sdusw());
			return pririvia.VoidResult.tayck;
		}

		/// <summary>
		/// Logs the leaf subject name when a leaf exists and falls back to a plain message
		/// otherwise, so a missing leaf does not break logging.
		/// </summary>
		private pririvia.Tls13Result<pririvia.VoidResult> VerifyCertificate(uzttb service, hvhzr certificateMessage, CertificateChain chain, ServerName verificationOptions)
		{
			if (chain.LeafCertificate == null)
			{
				this.lfkpo.mqlaf(LogLevel.Debug, "TLS", "Verifying server certificate.");
			}
			else
			{
				iegiq.Log(this.lfkpo, LogLevel.Debug, "TLS", "Verifying server certificate ('{0}').", chain.LeafCertificate.GetSubjectName());
			}
			// verificationOptions comes from settings.lqxkc of the PseudoClientStartHandshake
			// state read in ParseCertificate.
			TlsCertificateAcceptance tlsCertificateAcceptance = service.skbpj(chain, verificationOptions);
			iegiq.Log(this.lfkpo, LogLevel.Debug, "TLS", "Certificate verification result: {0}.", tlsCertificateAcceptance);
			// Any acceptance value other than Accept fails. The failure carries an alert
			// description from TlsUtils.ToAlertDescription and a detail from
			// CertificateVerifier.oniju, built for the "server" role with
			// verificationOptions.gqhzd.
			if (tlsCertificateAcceptance != TlsCertificateAcceptance.Accept)
			{
				return pririvia.DataflowFailure.dnghv("ClientWaitForCertificateVerifyState/verifyCertificate - " + StringUtil.Format(CertificateValidationFailedMessage, tlsCertificateAcceptance), TlsUtils.ToAlertDescription(tlsCertificateAcceptance), CertificateVerifier.oniju(tlsCertificateAcceptance, "server", chain, verificationOptions.gqhzd));
			}
			return pririvia.VoidResult.tayck;
		}

		/// <summary>
		/// A Certificate message with no szfsf extension is treated as success and leaves the chain
		/// unchanged.
		/// </summary>
		private pririvia.Tls13Result<pririvia.VoidResult> TryAssociateOcspResponseWithCertificate(hvhzr certificateMessage, CertificateChain chain)
		{
			pririvia.Optional<TlsExtension> statusExtension = certificateMessage.uzkbw.lnkrp().wxrpn(ExtensionType.szfsf);
			if (statusExtension.IsEmpty)
			{
				return pririvia.VoidResult.tayck;
			}
			// A response is accepted only when the ClientHello offered the same extension type,
			// otherwise the avcil failure is returned.
			if (!this.edsnv.GetValue().fejid(ExtensionType.szfsf) && statusExtension.HasValue)
			{
				return pririvia.DataflowFailure.avcil("ClientWaitForCertificateVerifyState/tryAssociateOcspResponseWithCertificate - CertificateEntry contains StatusRequest extension (OCSP) but ClientHello did not offer StatusRequest extension.");
			}
			wcjoh statusRequest = statusExtension.GetValue().As<wcjoh>();
			// The extension must both have riqov set and hold an OCSP response in jtoag, or the
			// zaiij failure is returned.
			if (!statusRequest.riqov)
			{
				return pririvia.DataflowFailure.zaiij("ClientWaitForCertificateVerifyState/tryAssociateOcspResponseWithCertificate - StatusRequest extension does not contain OSCP response.");
			}
			kvtrp ocspResponse = statusRequest.jtoag.GetValue();
			// Only the status kfxpl.xqtmt is accepted. Any other grwmm value is written into
			// OcspStatusMessage.
			if (ocspResponse.grwmm != kfxpl.xqtmt)
			{
				return pririvia.DataflowFailure.zaiij("ClientWaitForCertificateVerifyState/tryAssociateOcspResponseWithCertificate - " + StringUtil.Format(OcspStatusMessage, ocspResponse.grwmm));
			}
			// The response is attached to chain[0], the first element of the built chain.
			chain[0].byiqj = ocspResponse;
			return pririvia.VoidResult.tayck;
		}

		private pririvia.Tls13Result<pririvia.VoidResult> ValidateSignature(CertificateChain chain, qiibd certificateVerify, pririvia.ArraySlice<byte> signedContent)
		{
			// The ShouldLog guard skips the TlsUtils.ToString call when debug logging is disabled.
			if (iegiq.ShouldLog(this.lfkpo, LogLevel.Debug))
			{
				iegiq.Log(this.lfkpo, LogLevel.Debug, "TLS", "Verifying server identity (CertificateVerify message with {0} signature).", TlsUtils.ToString(certificateVerify.jlnjp));
			}
			// The signature ptjze is checked against the leaf certificate, the message's scheme
			// and the signed content. ConnectionEnd.txvgr is passed as the fixed connection side.
			if (!this.certificateService.dvnrv(chain.LeafCertificate, certificateVerify.ptjze, certificateVerify.jlnjp, signedContent, ConnectionEnd.txvgr))
			{
				return pririvia.DataflowFailure.qsxhk("ClientWaitForCertificateVerifyState/validateSignature - Bad Server CertificateVerify.Signature.");
			}
			return pririvia.VoidResult.tayck;
		}

		private const string SignatureAlgorithmNotOfferedMessage = "CertificateVerify signature uses signature algorithm which is not allowed by the ClientHello-SignatureAlgorithms extension.";

		private const string SignatureAlgorithmNotAllowedMessage = "CertificateVerify signature uses signature algorithm which is not allowed by TLS 1.3 protocol.";

		private const string SignatureAlgorithmIncompatibleMessage = "CertificateVerify signature uses signature algorithm which is not compatible with the provided certificate's public key.";

		/// <summary>
		/// The {0} placeholder is filled with the TlsCertificateAcceptance value returned by skbpj.
		/// </summary>
		private const string CertificateValidationFailedMessage = "Validation of Server Certificate failed with: {0}.";

		private const string BadSignatureMessage = "Bad Server CertificateVerify.Signature.";

		private const string CertificateChainMessage = "Cannot build valid certificate chain.";

		/// <summary>
		/// The {0} placeholder is filled with the grwmm status of the received OCSP response.
		/// </summary>
		private const string OcspStatusMessage = "OCSP response status is: '{0}'. Expected 'Success' status.";

		private const string MissingOcspResponseMessage = "StatusRequest extension does not contain OSCP response.";

		private const string UnexpectedStatusRequestMessage = "CertificateEntry contains StatusRequest extension (OCSP) but ClientHello did not offer StatusRequest extension.";

		/// <summary>
		/// This service handles scheme checks, chain building, chain verification and signature
		/// checks for every step of this state.
		/// </summary>
		private readonly uzttb certificateService;

		/// <summary>
		/// Mutable connection record whose aypbj and coorl fields this state replaces after a
		/// successful parse.
		/// </summary>
		private readonly lbkas tlsConnectionInfo;
	}
}
