using nkpvi = Rebex.Net.HandshakeType;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using HttpLib;
using Rebex.Net;
using Rebex.Net.Tls13;
using Rebex.Net.Tls13.Compatibility;
using Rebex.Security.Certificates;

namespace pririvia
{
	/// <summary>
	/// The server waits for the ClientHello (RFC 8446, 4.1.2) and chooses the suite, the group and
	/// the signature scheme: a client without a key share of a common group gets one
	/// HelloRetryRequest; otherwise the server sends its flight, ServerHello in plaintext and
	/// EncryptedExtensions, Certificate, CertificateVerify and Finished under the handshake keys,
	/// and waits for the client's Finished. A pre-shared key of a ticket this server issued, whose
	/// binder verifies, resumes the session: the certificate messages are left out.
	/// </summary>
	internal class ServerWaitForClientHelloState : gqvsh
	{
		private const int RandomLength = 32;

		public ServerWaitForClientHelloState(atlwj owner, rwcgu channel, gqvsh previousState) : base(owner, channel, previousState, kpxxc.etsbo)
		{
		}

		public override flzud<rmjbh> VisitClientHello(bnhng clientHello)
		{
			rwcgu channel = this.Channel;
			jlhvt settings = channel.Settings;
			snefs<TlsExtension> versions = clientHello.wxrpn(ulljb.bgixh);
			if (versions.wihny || !versions.bxzeb().balyw<xwuwx>().visqd())
			{
				if (!channel.Retried && settings.vsosv.qzdkg.bofex(sfjwy.ksvou))
				{
					throw new Tls13DowngradeRequiredException(kzcfd.botwi, sfjwy.ksvou, clientHello.jqwbb, clientHello.jqwbb);
				}
				return tydyl.dnghv("ServerWaitForClientHelloState - The client does not offer TLS 1.3.", lavsw.ProtocolVersion, null);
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
				return tydyl.dnghv("ServerWaitForClientHelloState - No cipher suite in common.", lavsw.HandshakeFailure, null);
			}
			if (channel.Retried && suite != channel.Suite)
			{
				return tydyl.iwfdv("ServerWaitForClientHelloState - The second ClientHello changed the cipher suites.");
			}
			snefs<TlsExtension> sharesExtension = clientHello.wxrpn(ulljb.ifyos);
			snefs<TlsExtension> groupsExtension = clientHello.wxrpn(ulljb.wratu);
			if (sharesExtension.wihny || groupsExtension.wihny)
			{
				return tydyl.dnghv("ServerWaitForClientHelloState - ClientHello has no key_share or supported_groups.", lavsw.MissingExtension, null);
			}
			jxaao<KeyShareEntry> clientShares = sharesExtension.bxzeb().balyw<KeyShareClientHelloExtension>().ClientShares;
			tzply<ihvgf> clientGroups = groupsExtension.bxzeb().balyw<NamedGroupListClientHelloExtension>().NamedGroups;
			KeyShareEntry clientShare = default(KeyShareEntry);
			bool shareFound = false;
			snefs<ihvgf> retryGroup = snefs<ihvgf>.mxgcc;
			foreach (lruqj info in settings.xdtii)
			{
				foreach (KeyShareEntry share in clientShares)
				{
					if (!shareFound && share.Group == info.vjadx)
					{
						clientShare = share;
						shareFound = true;
					}
				}
				if (retryGroup.wihny && clientGroups.bofex(info.vjadx))
				{
					retryGroup = info.vjadx;
				}
			}
			flzud<snefs<pnjfi>> resumption = shareFound ? this.AcceptTicket(clientHello, suite) : snefs<pnjfi>.mxgcc;
			if (resumption.xphpp)
			{
				return resumption.dubsm;
			}
			this.jfnwm(clientHello);
			if (!shareFound)
			{
				if (channel.Retried || retryGroup.wihny)
				{
					return tydyl.dnghv("ServerWaitForClientHelloState - No named group in common.", lavsw.HandshakeFailure, null);
				}
				return this.Retry(clientHello, suite, retryGroup.bxzeb());
			}
			if (!channel.KeyPairs.IsOtherPartyKeyValid(kzcfd.botwi, clientShare.Group, clientShare.KeyExchange))
			{
				return tydyl.iwfdv("ServerWaitForClientHelloState - The client's key share is not valid.");
			}
			snefs<TlsParameters> parameters = settings.bseze;
			CertificateChain chain = parameters.nfdht ? parameters.bxzeb().Certificate : null;
			if (chain == null || chain.LeafCertificate == null)
			{
				return tydyl.dnghv("ServerWaitForClientHelloState - No server certificate is configured.", lavsw.HandshakeFailure, null);
			}
			snefs<TlsExtension> schemesExtension = clientHello.wxrpn(ulljb.nvxap);
			if (schemesExtension.wihny)
			{
				return tydyl.dnghv("ServerWaitForClientHelloState - ClientHello has no signature_algorithms.", lavsw.MissingExtension, null);
			}
			uzttb certificates = this.uqytf.yjjtd;
			snefs<bqhyc> scheme = snefs<bqhyc>.mxgcc;
			foreach (bqhyc offered in schemesExtension.bxzeb().balyw<jtygs>().ybgyw)
			{
				if (scheme.wihny && settings.veksk.bofex(offered) && certificates.trskg(offered) && certificates.pnrjp(chain, offered))
				{
					scheme = offered;
				}
			}
			if (scheme.wihny)
			{
				return tydyl.dnghv("ServerWaitForClientHelloState - No signature scheme in common for the server certificate.", lavsw.HandshakeFailure, null);
			}
			snefs<TlsExtension> alpn = snefs<TlsExtension>.mxgcc;
			snefs<TlsExtension> offeredProtocols = clientHello.wxrpn(ulljb.ttuvh);
			string[] protocols = parameters.bxzeb().GetApplicationLayerProtocols();
			if (offeredProtocols.nfdht && protocols != null && protocols.Length > 0)
			{
				string[] offered = offeredProtocols.bxzeb().balyw<ApplicationLayerProtocolNegotiationExtension>().Protocols.qzdkg.dtjxj();
				string chosen = Array.Find(protocols, protocol => Array.IndexOf(offered, protocol) >= 0);
				if (chosen == null)
				{
					return tydyl.dnghv("ServerWaitForClientHelloState - No application protocol in common.", lavsw.NoApplicationProtocol, null);
				}
				alpn = new ApplicationLayerProtocolNegotiationExtension((jxaao<string>)chosen, nkpvi.EncryptedExtensions);
				snefs<lbkas> session = this.uqytf.xqecj;
				if (session.nfdht)
				{
					session.bxzeb().ceozc = chosen;
				}
			}
			return this.Flight(clientHello, suite, clientShare, chain, scheme.bxzeb(), alpn, resumption.swmhi);
		}

		// The ticket of the client's first pre-shared key (RFC 8446, 4.2.11) when this server issued
		// it for a suite of the same hash and the client allows psk_dhe_ke; its binder must verify.
		private flzud<snefs<pnjfi>> AcceptTicket(bnhng clientHello, StandardCipherSuite suite)
		{
			rwcgu channel = this.Channel;
			snefs<TlsExtension> offered = clientHello.wxrpn(ulljb.bdmnd);
			snefs<TlsExtension> modes = clientHello.wxrpn(ulljb.bxyrf);
			if (offered.wihny || modes.wihny || !modes.bxzeb().balyw<cawsf>().mqpxg())
			{
				return snefs<pnjfi>.mxgcc;
			}
			pwhdy preSharedKey = offered.bxzeb().balyw<pwhdy>();
			zcjtj cache = this.uqytf.mdbnt.nfdht ? this.uqytf.mdbnt.bxzeb() : Tls13TicketCache.Shared;
			snefs<pnjfi> ticket = cache.Find(preSharedKey.Offered.Identities[0].Identity);
			if (ticket.wihny || channel.HashWith(ticket.bxzeb().Suite, tzply<byte>.mlqfs).dmcyi != channel.HashWith(suite, tzply<byte>.mlqfs).dmcyi)
			{
				return snefs<pnjfi>.mxgcc;
			}
			tzply<byte> encoded = clientHello.jqwbb;
			retps hash = channel.HashWith(suite, encoded.etzdn(0, encoded.igxxi - preSharedKey.aucuy()));
			jpvze early = channel.KeySchedule.vkyvn(channel.PeerRole, new fpvae(ticket.bxzeb().Psk), hash);
			if (!CryptographicOperations.FixedTimeEquals(rwcgu.Hmac(early.gjwzy.ypqon, hash), preSharedKey.Offered.Binders[0].Value.dtjxj()))
			{
				return tydyl.qsxhk("ServerWaitForClientHelloState - The PSK binder does not verify.");
			}
			return new snefs<pnjfi>(ticket.bxzeb());
		}

		private flzud<rmjbh> Retry(bnhng clientHello, StandardCipherSuite suite, ihvgf group)
		{
			rwcgu channel = this.Channel;
			channel.Retried = true;
			channel.StartTranscript(suite, true);
			TlsExtensionCollection extensions = TlsExtensionCollection.Rent();
			extensions.AddUnique(new xwuwx((jxaao<sfjwy>)sfjwy.qwamk, nkpvi.ServerHello));
			extensions.AddUnique(new KeyShareClientHelloRetryRequestExtension(group, nkpvi.ServerHello));
			dqnuj retryRequest = new dqnuj(sfjwy.ksvou, mhqsw.ofxmg, clientHello.otemy, (ushort)suite, 0, extensions);
			this.jfnwm(retryRequest);
			return new rmjbh(this, new mziyi(retryRequest, snefs<jpvze>.mxgcc), snefs<jpvze>.mxgcc);
		}

		private flzud<rmjbh> Flight(bnhng clientHello, StandardCipherSuite suite, KeyShareEntry clientShare, CertificateChain chain, bqhyc scheme, snefs<TlsExtension> alpn, snefs<pnjfi> ticket)
		{
			rwcgu channel = this.Channel;
			if (!channel.Retried)
			{
				channel.StartTranscript(suite, false);
			}
			icdfv own = channel.KeyPairs.Create(kzcfd.Server, clientShare.Group);
			channel.KeyShares.Add(own);
			icdfv sharedKeys = own.WithOtherPartyPublicKey(clientShare.KeyExchange, kzcfd.botwi);
			tzply<byte> serverShare = sharedKeys.GetSharedSecret(own);
			TlsExtensionCollection extensions = TlsExtensionCollection.Rent();
			extensions.AddUnique(new xwuwx((jxaao<sfjwy>)sfjwy.qwamk, nkpvi.ServerHello));
			extensions.AddUnique(new KeyShareServerHelloExtension(new KeyShareEntry(clientShare.Group, serverShare), nkpvi.ServerHello));
			if (ticket.nfdht)
			{
				extensions.AddUnique(new pwhdy((ushort)0, nkpvi.ServerHello));
			}
			dqnuj serverHello = new dqnuj(sfjwy.ksvou, RandomNumberGenerator.GetBytes(RandomLength), clientHello.otemy, (ushort)suite, 0, extensions);
			this.jfnwm(serverHello);
			retps transcript = this.enxnb.bxzeb();
			jpvze handshakeKeys;
			using (sharedKeys)
			{
				jpvze early = channel.KeySchedule.vkyvn(channel.PeerRole, new fpvae(ticket.nfdht ? (tzply<byte>)ticket.bxzeb().Psk : tzply<byte>.mlqfs), transcript);
				handshakeKeys = channel.KeySchedule.tjtoq(early, transcript, sharedKeys, clientShare.Group, suite);
			}
			channel.HandshakeKeys = handshakeKeys;
			snefs<lbkas> session = this.uqytf.xqecj;
			if (session.nfdht)
			{
				session.bxzeb().coorl = TlsUtils.CreateCipher(sfjwy.qwamk, clientShare.Group, suite, chain.LeafCertificate.KeyAlgorithm);
				session.bxzeb().aypbj = new kozse(snefs<CertificateChain>.mxgcc, chain);
			}
			TlsExtensionCollection encrypted = TlsExtensionCollection.Rent();
			if (alpn.nfdht)
			{
				encrypted.AddUnique(alpn.bxzeb());
			}
			kybxk encryptedExtensions = new kybxk(encrypted);
			this.jfnwm(encryptedExtensions);
			List<mziyi> flight = new List<mziyi>();
			flight.Add(new mziyi(serverHello, snefs<jpvze>.mxgcc));
			flight.Add(new mziyi(encryptedExtensions, handshakeKeys));
			if (ticket.wihny)
			{
				hvhzr certificateMessage = this.uqytf.yjjtd.CreateCertificateMessage(chain, tzply<byte>.mlqfs, kzcfd.txvgr);
				this.jfnwm(certificateMessage);
				tzply<byte> signature = this.uqytf.yjjtd.Sign(chain.LeafCertificate, scheme, (tzply<byte>)transcript.oydnr, kzcfd.txvgr);
				qiibd certificateVerify = new qiibd(scheme, signature);
				this.jfnwm(certificateVerify);
				flight.Add(new mziyi(certificateMessage, handshakeKeys));
				flight.Add(new mziyi(certificateVerify, handshakeKeys));
			}
			Tls13FinishedMessage finished = new Tls13FinishedMessage(channel.VerifyData(handshakeKeys.gjwzy.opuvg));
			this.jfnwm(finished);
			jpvze applicationKeys = channel.KeySchedule.mgrmi(handshakeKeys, transcript);
			jpvze keys = channel.KeySchedule.iyazq(handshakeKeys, applicationKeys);
			channel.Keys = keys;
			flight.Add(new mziyi(finished, handshakeKeys));
			return new rmjbh(this.Next(kpxxc.vlthb), flight.ToArray(), keys);
		}
	}
}
