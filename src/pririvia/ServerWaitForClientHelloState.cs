using nkpvi = Rebex.Net.HandshakeType;
using System;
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
	/// and waits for the client's Finished.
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
			return this.Flight(clientHello, suite, clientShare, chain, scheme.bxzeb(), alpn);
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

		private flzud<rmjbh> Flight(bnhng clientHello, StandardCipherSuite suite, KeyShareEntry clientShare, CertificateChain chain, bqhyc scheme, snefs<TlsExtension> alpn)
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
			dqnuj serverHello = new dqnuj(sfjwy.ksvou, RandomNumberGenerator.GetBytes(RandomLength), clientHello.otemy, (ushort)suite, 0, extensions);
			this.jfnwm(serverHello);
			retps transcript = this.enxnb.bxzeb();
			jpvze handshakeKeys;
			using (sharedKeys)
			{
				jpvze early = channel.KeySchedule.vkyvn(channel.PeerRole, new fpvae(tzply<byte>.mlqfs), transcript);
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
			hvhzr certificateMessage = this.uqytf.yjjtd.CreateCertificateMessage(chain, tzply<byte>.mlqfs, kzcfd.txvgr);
			this.jfnwm(certificateMessage);
			tzply<byte> signature = this.uqytf.yjjtd.Sign(chain.LeafCertificate, scheme, (tzply<byte>)transcript.oydnr, kzcfd.txvgr);
			qiibd certificateVerify = new qiibd(scheme, signature);
			this.jfnwm(certificateVerify);
			Tls13FinishedMessage finished = new Tls13FinishedMessage(channel.VerifyData(handshakeKeys.gjwzy.opuvg));
			this.jfnwm(finished);
			jpvze applicationKeys = channel.KeySchedule.mgrmi(handshakeKeys, transcript);
			jpvze keys = channel.KeySchedule.iyazq(handshakeKeys, applicationKeys);
			channel.Keys = keys;
			mziyi[] flight =
			{
				new mziyi(serverHello, snefs<jpvze>.mxgcc),
				new mziyi(encryptedExtensions, handshakeKeys),
				new mziyi(certificateMessage, handshakeKeys),
				new mziyi(certificateVerify, handshakeKeys),
				new mziyi(finished, handshakeKeys),
			};
			return new rmjbh(this.Next(kpxxc.vlthb), flight, keys);
		}
	}
}
