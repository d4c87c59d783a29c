using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using HttpLib;
using Rebex.Net;
using Rebex.Net.Tls13;
using Rebex.Net.Tls13.Compatibility;
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Rebex.Security.Certificates;

namespace pririvia
{
	/// <summary>
	/// The server waits for the ClientHello (RFC 8446, 4.1.2) and chooses the suite, the group and
	/// the signature scheme: a client without a key share of a common group gets one
	/// HelloRetryRequest; otherwise the server sends its flight, ServerHello in plaintext and
	/// EncryptedExtensions, a CertificateRequest when the parameters name AcceptableAuthorities (even
	/// none), Certificate, CertificateVerify and Finished under the handshake keys, and waits for
	/// the client's Certificate or Finished.
	/// </summary>
	internal class ServerWaitForClientHelloState : gqvsh
	{
		private const int RandomLength = 32;

		public ServerWaitForClientHelloState(atlwj owner, rwcgu channel, gqvsh previousState) : base(owner, channel, previousState, HandshakeStateId.etsbo)
		{
		}

		public override Tls13Result<HandshakeTransition> VisitClientHello(bnhng clientHello)
		{
			rwcgu channel = this.Channel;
			jlhvt settings = channel.Settings;
			Optional<TlsExtension> versions = clientHello.wxrpn(ExtensionType.bgixh);
			if (versions.IsEmpty || !versions.GetValue().As<xwuwx>().visqd())
			{
				if (!channel.Retried && settings.vsosv.qzdkg.bofex(TlsProtocolVersion.ksvou))
				{
					throw new Tls13DowngradeRequiredException(ConnectionEnd.botwi, TlsProtocolVersion.ksvou, clientHello.jqwbb, clientHello.jqwbb);
				}
				return DataflowFailure.dnghv("ServerWaitForClientHelloState - The client does not offer TLS 1.3.", Tls13AlertDescription.ProtocolVersion, null);
			}
			StandardCipherSuite suite = default(StandardCipherSuite);
			bool suiteFound = false;
			foreach (StandardCipherSuite candidate in settings.tpdqd)
			{
				if (!suiteFound && clientHello.vknbe.bofex((ushort)candidate))
				{
					suite = candidate;
					suiteFound = true;
				}
			}
			if (!suiteFound)
			{
				return DataflowFailure.dnghv("ServerWaitForClientHelloState - No cipher suite in common.", Tls13AlertDescription.HandshakeFailure, null);
			}
			if (channel.Retried && suite != channel.Suite)
			{
				return DataflowFailure.iwfdv("ServerWaitForClientHelloState - The second ClientHello changed the cipher suites.");
			}
			Optional<TlsExtension> sharesExtension = clientHello.wxrpn(ExtensionType.ifyos);
			Optional<TlsExtension> groupsExtension = clientHello.wxrpn(ExtensionType.wratu);
			if (sharesExtension.IsEmpty || groupsExtension.IsEmpty)
			{
				return DataflowFailure.dnghv("ServerWaitForClientHelloState - ClientHello has no key_share or supported_groups.", Tls13AlertDescription.MissingExtension, null);
			}
			OneOrMany<KeyShareEntry> clientShares = sharesExtension.GetValue().As<KeyShareClientHelloExtension>().ClientShares;
			ArraySlice<NamedGroup> clientGroups = groupsExtension.GetValue().As<NamedGroupListClientHelloExtension>().NamedGroups;
			KeyShareEntry clientShare = default(KeyShareEntry);
			bool shareFound = false;
			Optional<NamedGroup> retryGroup = Optional<NamedGroup>.None;
			foreach (TlsKeyShare info in settings.xdtii)
			{
				foreach (KeyShareEntry share in clientShares)
				{
					if (!shareFound && share.Group == info.vjadx)
					{
						clientShare = share;
						shareFound = true;
					}
				}
				if (retryGroup.IsEmpty && clientGroups.bofex(info.vjadx))
				{
					retryGroup = info.vjadx;
				}
			}
			this.jfnwm(clientHello);
			if (shareFound && !channel.KeyPairs.IsOtherPartyKeyValid(ConnectionEnd.botwi, clientShare.Group, clientShare.KeyExchange))
			{
				return DataflowFailure.iwfdv("ServerWaitForClientHelloState - The client's key share is not valid.");
			}
			Optional<TlsExtension> pskExtension = clientHello.wxrpn(ExtensionType.bdmnd);
			Optional<TlsExtension> modesExtension = clientHello.wxrpn(ExtensionType.bxyrf);
			if (pskExtension.HasValue && modesExtension.IsEmpty)
			{
				return DataflowFailure.dnghv("ServerWaitForClientHelloState - ClientHello offers a PSK without psk_key_exchange_modes.", Tls13AlertDescription.MissingExtension, null);
			}
			Optional<PskSessionTicket> resumed = Optional<PskSessionTicket>.None;
			int pskIndex = 0;
			bool pskDhe = false;
			if (pskExtension.HasValue && !channel.Retried)
			{
				cawsf modes = modesExtension.GetValue().As<cawsf>();
				pskDhe = shareFound && modes.mqpxg() && ServerWaitForFinishedState.Allows(settings, PskKeyExchangeMode.psk_dhe_ke);
				bool ke = modes.cswhn() && ServerWaitForFinishedState.Allows(settings, PskKeyExchangeMode.psk_ke);
				OneOrMany<PskIdentity> identities = pskExtension.GetValue().As<pwhdy>().Offered.Identities;
				for (int i = 0; (pskDhe || ke) && resumed.IsEmpty && i < identities.Count; i++)
				{
					resumed = ServerWaitForFinishedState.Cache(this.uqytf).Find(identities[i].Identity);
					if (resumed.HasValue && resumed.GetValue().Suite != suite)
					{
						resumed = Optional<PskSessionTicket>.None;
					}
					pskIndex = i;
				}
			}
			if (!shareFound && resumed.IsEmpty)
			{
				if (channel.Retried || retryGroup.IsEmpty)
				{
					return DataflowFailure.dnghv("ServerWaitForClientHelloState - No named group in common.", Tls13AlertDescription.HandshakeFailure, null);
				}
				return this.Retry(clientHello, suite, retryGroup.GetValue());
			}
			Optional<TlsExtension> serverName = clientHello.wxrpn(ExtensionType.jnhcz);
			Optional<TlsExtension> offeredProtocols = clientHello.wxrpn(ExtensionType.ttuvh);
			OneOrMany<string> offered = offeredProtocols.HasValue ? offeredProtocols.GetValue().As<ApplicationLayerProtocolNegotiationExtension>().Protocols : medna.rrboy<string>();
			TlsParameters parameters = settings.bseze.GetValue();
			OneOrMany<ServerName> names = serverName.HasValue ? serverName.GetValue().As<yxgxg>().oaiep : medna.rrboy<ServerName>();
			kdwpx clientHelloInfo = new kdwpx(names.Count > 0 ? names[0].gqhzd : null, offered, parameters.uigsw, false);
			parameters.ohvrl(clientHelloInfo);
			string chosen = clientHelloInfo.fhqpo;
			string[] protocols = parameters.GetApplicationLayerProtocols();
			if (chosen == null && offeredProtocols.HasValue && protocols != null && protocols.Length > 0)
			{
				foreach (string protocol in protocols)
				{
					chosen = chosen ?? (Offers(offered, protocol) ? protocol : null);
				}
				if (chosen == null)
				{
					return DataflowFailure.dnghv("ServerWaitForClientHelloState - No application protocol in common.", Tls13AlertDescription.NoApplicationProtocol, null);
				}
			}
			Optional<TlsExtension> alpn = Optional<TlsExtension>.None;
			if (chosen != null)
			{
				alpn = new ApplicationLayerProtocolNegotiationExtension((OneOrMany<string>)chosen, HandshakeType.EncryptedExtensions);
				Optional<lbkas> session = this.uqytf.xqecj;
				if (session.HasValue)
				{
					session.GetValue().ceozc = chosen;
				}
			}
			if (resumed.HasValue)
			{
				return this.Flight(clientHello, suite, pskDhe ? clientShare : Optional<KeyShareEntry>.None, null, default(TlsSignatureSchemeID), alpn, resumed.GetValue(), pskIndex);
			}
			Optional<TlsExtension> schemesExtension = clientHello.wxrpn(ExtensionType.nvxap);
			if (schemesExtension.IsEmpty)
			{
				return DataflowFailure.dnghv("ServerWaitForClientHelloState - ClientHello has no signature_algorithms.", Tls13AlertDescription.MissingExtension, null);
			}
			uzttb certificates = this.uqytf.yjjtd;
			CertificateChain chain = null;
			Optional<TlsSignatureSchemeID> scheme = Optional<TlsSignatureSchemeID>.None;
			foreach (CertificateChain candidate in clientHelloInfo.quxhz)
			{
				if (chain != null || candidate == null || candidate.LeafCertificate == null || !candidate.LeafCertificate.HasPrivateKey())
				{
					continue;
				}
				foreach (TlsSignatureSchemeID proposed in schemesExtension.GetValue().As<jtygs>().ybgyw)
				{
					if (scheme.IsEmpty && settings.veksk.bofex(proposed) && certificates.trskg(proposed) && certificates.pnrjp(candidate, proposed))
					{
						scheme = proposed;
						chain = candidate;
					}
				}
			}
			if (clientHelloInfo.quxhz.Count == 0)
			{
				return DataflowFailure.dnghv("ServerWaitForClientHelloState - No server certificate is configured.", Tls13AlertDescription.HandshakeFailure, null);
			}
			if (scheme.IsEmpty)
			{
				return DataflowFailure.dnghv("ServerWaitForClientHelloState - No signature scheme in common for the server certificate.", Tls13AlertDescription.HandshakeFailure, null);
			}
			return this.Flight(clientHello, suite, clientShare, chain, scheme.GetValue(), alpn, null, 0);
		}

		private Tls13Result<HandshakeTransition> Retry(bnhng clientHello, StandardCipherSuite suite, NamedGroup group)
		{
			rwcgu channel = this.Channel;
			channel.Retried = true;
			channel.StartTranscript(suite, true);
			TlsExtensionCollection extensions = TlsExtensionCollection.Rent();
			extensions.AddUnique(new xwuwx((OneOrMany<TlsProtocolVersion>)TlsProtocolVersion.qwamk, HandshakeType.ServerHello));
			extensions.AddUnique(new KeyShareClientHelloRetryRequestExtension(group, HandshakeType.ServerHello));
			dqnuj retryRequest = new dqnuj(TlsProtocolVersion.ksvou, mhqsw.ofxmg, clientHello.otemy, (ushort)suite, 0, extensions);
			this.jfnwm(retryRequest);
			return new HandshakeTransition(this, new mziyi(retryRequest, Optional<KeyScheduleResult>.None), Optional<KeyScheduleResult>.None);
		}

		// The server's flight; with a ticket the PSK binder is checked first, the ServerHello selects
		// the PSK (with a key share only for psk_dhe_ke) and no certificate is sent (RFC 8446, 4.2.11).
		private Tls13Result<HandshakeTransition> Flight(bnhng clientHello, StandardCipherSuite suite, Optional<KeyShareEntry> clientShare, CertificateChain chain, TlsSignatureSchemeID scheme, Optional<TlsExtension> alpn, PskSessionTicket resumed, int pskIndex)
		{
			rwcgu channel = this.Channel;
			if (!channel.Retried)
			{
				channel.StartTranscript(suite, false);
			}
			retps transcript = this.enxnb.GetValue();
			KeyScheduleResult early = channel.KeySchedule.vkyvn(channel.PeerRole, new fpvae(resumed != null ? resumed.Psk : ArraySlice<byte>.Empty), transcript);
			if (resumed != null && !BinderVerifies(clientHello, pskIndex, early, transcript))
			{
				return DataflowFailure.qsxhk("ServerWaitForClientHelloState - The PSK binder does not verify.");
			}
			TlsExtensionCollection extensions = TlsExtensionCollection.Rent();
			extensions.AddUnique(new xwuwx((OneOrMany<TlsProtocolVersion>)TlsProtocolVersion.qwamk, HandshakeType.ServerHello));
			Optional<PrivatePublicServerKeyPair> sharedKeys = Optional<PrivatePublicServerKeyPair>.None;
			NamedGroup? group = null;
			if (clientShare.HasValue)
			{
				group = clientShare.GetValue().Group;
				PrivatePublicServerKeyPair own = channel.KeyPairs.Create(ConnectionEnd.Server, clientShare.GetValue().Group);
				channel.KeyShares.Add(own);
				sharedKeys = own.WithOtherPartyPublicKey(clientShare.GetValue().KeyExchange, ConnectionEnd.botwi);
				extensions.AddUnique(new KeyShareServerHelloExtension(new KeyShareEntry(clientShare.GetValue().Group, sharedKeys.GetValue().GetSharedSecret(own)), HandshakeType.ServerHello));
			}
			if (resumed != null)
			{
				extensions.AddUnique(new pwhdy((ushort)pskIndex, HandshakeType.ServerHello));
			}
			dqnuj serverHello = new dqnuj(TlsProtocolVersion.ksvou, RandomNumberGenerator.GetBytes(RandomLength), clientHello.otemy, (ushort)suite, 0, extensions);
			this.jfnwm(serverHello);
			KeyScheduleResult handshakeKeys = channel.KeySchedule.tjtoq(early, transcript, sharedKeys, group, suite);
			if (sharedKeys.HasValue)
			{
				sharedKeys.GetValue().Dispose();
			}
			channel.HandshakeKeys = handshakeKeys;
			Optional<lbkas> session = this.uqytf.xqecj;
			if (session.HasValue)
			{
				session.GetValue().coorl = resumed != null ? TlsUtils.CreateCipher(TlsProtocolVersion.qwamk, group ?? default(NamedGroup), suite) : TlsUtils.CreateCipher(TlsProtocolVersion.qwamk, group.Value, suite, chain.LeafCertificate.KeyAlgorithm);
				session.GetValue().aypbj = new kozse(chain, Optional<CertificateChain>.None);
			}
			TlsExtensionCollection encrypted = TlsExtensionCollection.Rent();
			if (alpn.HasValue)
			{
				encrypted.AddUnique(alpn.GetValue());
			}
			kybxk encryptedExtensions = new kybxk(encrypted);
			this.jfnwm(encryptedExtensions);
			List<mziyi> flight = new List<mziyi>();
			flight.Add(new mziyi(serverHello, Optional<KeyScheduleResult>.None));
			flight.Add(new mziyi(encryptedExtensions, handshakeKeys));
			bool requestCertificate = resumed == null && this.Channel.Settings.bseze.GetValue().AcceptableAuthorities != null;
			if (requestCertificate)
			{
				TlsExtensionCollection requested = TlsExtensionCollection.Rent();
				requested.AddUnique(new jtygs(ExtensionType.nvxap, channel.Settings.veksk, HandshakeType.CertificateRequest));
				ArraySlice<DistinguishedName> authorities = this.uqytf.zvaab.lfecl(channel.Settings.lqxkc);
				if (authorities.Count > 0)
				{
					requested.AddUnique(new CertificateAuthoritiesExtension(authorities, HandshakeType.CertificateRequest));
				}
				ggiib certificateRequest = new ggiib(ArraySlice<byte>.Empty, requested);
				this.jfnwm(certificateRequest);
				flight.Add(new mziyi(certificateRequest, handshakeKeys));
			}
			if (resumed == null)
			{
				hvhzr certificateMessage = this.uqytf.yjjtd.CreateCertificateMessage(chain, ArraySlice<byte>.Empty, ConnectionEnd.txvgr);
				this.jfnwm(certificateMessage);
				flight.Add(new mziyi(certificateMessage, handshakeKeys));
				ArraySlice<byte> signature = this.uqytf.yjjtd.Sign(chain.LeafCertificate, scheme, (ArraySlice<byte>)transcript.oydnr, ConnectionEnd.txvgr);
				qiibd certificateVerify = new qiibd(scheme, signature);
				this.jfnwm(certificateVerify);
				flight.Add(new mziyi(certificateVerify, handshakeKeys));
			}
			Tls13FinishedMessage finished = new Tls13FinishedMessage(channel.VerifyData(handshakeKeys.gjwzy.opuvg));
			this.jfnwm(finished);
			flight.Add(new mziyi(finished, handshakeKeys));
			KeyScheduleResult applicationKeys = channel.KeySchedule.mgrmi(handshakeKeys, transcript);
			KeyScheduleResult keys = channel.KeySchedule.iyazq(handshakeKeys, applicationKeys);
			channel.Keys = keys;
			return new HandshakeTransition(this.Next(requestCertificate ? HandshakeStateId.epavb : HandshakeStateId.vlthb), flight.ToArray(), keys);
		}

		// The binder of the offered PSK: the HMAC of the ClientHello up to the binders with the
		// finished key of the binder key (RFC 8446, 4.2.11.2).
		private static bool BinderVerifies(bnhng clientHello, int pskIndex, KeyScheduleResult early, retps transcript)
		{
			pwhdy offered = clientHello.wxrpn(ExtensionType.bdmnd).GetValue().As<pwhdy>();
			byte[] encoded = clientHello.jqwbb.ToArray();
			byte[] truncated = new byte[encoded.Length - offered.aucuy()];
			Array.Copy(encoded, truncated, truncated.Length);
			byte[] binder;
			using (retps hash = new aifke(transcript.dmcyi, new Rebex.Security.Cryptography.HashingAlgorithm(transcript.dmcyi)))
			{
				hash.ezudj(truncated);
				binder = rwcgu.Hmac(early.gjwzy.ypqon, hash);
			}
			return CryptographicOperations.FixedTimeEquals(binder, offered.Offered.Binders[pskIndex].Value.ToArray());
		}

		private static bool Offers(OneOrMany<string> protocols, string protocol)
		{
			for (int i = 0; i < protocols.Count; i++)
			{
				if (protocols[i] == protocol)
				{
					return true;
				}
			}
			return false;
		}
	}
}
