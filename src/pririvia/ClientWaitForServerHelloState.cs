using System;
using HttpLib;
using Rebex.Net;
using Rebex.Net.Tls13;
using Rebex.Net.Tls13.Compatibility;

namespace pririvia
{
	/// <summary>
	/// The client waits for the ServerHello (RFC 8446, 4.1.3). A HelloRetryRequest gets a second
	/// ClientHello with a key share of the group the server asks for and its cookie; a
	/// ServerHello gets the handshake keys from the key share the server answered and, when it
	/// selects the offered pre-shared key, from that key too (or from it alone with psk_ke).
	/// </summary>
	internal class ClientWaitForServerHelloState : gqvsh
	{
		public ClientWaitForServerHelloState(atlwj owner, rwcgu channel, gqvsh previousState) : base(owner, channel, previousState, HandshakeStateId.yowin)
		{
		}

		public override Tls13Result<HandshakeTransition> VisitServerHello(dqnuj serverHello)
		{
			rwcgu channel = this.Channel;
			bnhng clientHello = this.edsnv.GetValue();
			Optional<TlsExtension> versionExtension = serverHello.wxrpn(ExtensionType.bgixh);
			if (versionExtension.IsEmpty)
			{
				if (!serverHello.IsHelloRetryRequest && serverHello.LegacyVersion == TlsProtocolVersion.ksvou && channel.Settings.vsosv.qzdkg.bofex(TlsProtocolVersion.ksvou))
				{
					throw new Tls13DowngradeRequiredException(ConnectionEnd.txvgr, TlsProtocolVersion.ksvou, clientHello.jqwbb, serverHello.jqwbb);
				}
				return DataflowFailure.dnghv("ClientWaitForServerHelloState - The server does not support TLS 1.3.", Tls13AlertDescription.ProtocolVersion, null);
			}
			if (versionExtension.GetValue().As<xwuwx>().xjras != TlsProtocolVersion.qwamk || serverHello.LegacyVersion != TlsProtocolVersion.ksvou)
			{
				return DataflowFailure.iwfdv("ClientWaitForServerHelloState - ServerHello selected a version other than TLS 1.3.");
			}
			if (!serverHello.SessionId.ToArray().AsSpan().SequenceEqual(clientHello.otemy.ToArray()))
			{
				return DataflowFailure.iwfdv("ClientWaitForServerHelloState - ServerHello does not echo the legacy_session_id.");
			}
			if (!clientHello.vknbe.bofex(serverHello.CipherSuite) || serverHello.CompressionMethod != 0)
			{
				return DataflowFailure.iwfdv("ClientWaitForServerHelloState - ServerHello selected a cipher suite or compression method that was not offered.");
			}
			StandardCipherSuite suite = (StandardCipherSuite)serverHello.CipherSuite;
			if (serverHello.IsHelloRetryRequest)
			{
				return this.Retry(serverHello, clientHello, suite);
			}
			if (channel.Retried && suite != channel.Suite)
			{
				return DataflowFailure.iwfdv("ClientWaitForServerHelloState - ServerHello selected another cipher suite than HelloRetryRequest.");
			}
			Optional<TlsExtension> keyShareExtension = serverHello.wxrpn(ExtensionType.ifyos);
			Optional<TlsExtension> modes = clientHello.wxrpn(ExtensionType.bxyrf);
			bool pskOnly = keyShareExtension.IsEmpty && serverHello.fejid(ExtensionType.bdmnd) && modes.HasValue && modes.GetValue().As<cawsf>().cswhn();
			if (keyShareExtension.IsEmpty && !pskOnly)
			{
				return DataflowFailure.dnghv("ClientWaitForServerHelloState - ServerHello has no key_share.", Tls13AlertDescription.MissingExtension, null);
			}
			KeyShareEntry serverShare = pskOnly ? default(KeyShareEntry) : keyShareExtension.GetValue().As<KeyShareServerHelloExtension>().ServerShare;
			PrivatePublicServerKeyPair ownShare = pskOnly ? null : channel.KeyShares.Find(share => share.NamedGroup == serverShare.Group);
			if (!pskOnly && (ownShare == null || !channel.KeyPairs.IsOtherPartyKeyValid(ConnectionEnd.txvgr, serverShare.Group, serverShare.KeyExchange)))
			{
				return DataflowFailure.iwfdv("ClientWaitForServerHelloState - ServerHello key_share is not of an offered group or is not valid.");
			}
			if (!channel.Retried)
			{
				channel.StartTranscript(suite, false);
			}
			this.jfnwm(serverHello);
			retps transcript = this.enxnb.GetValue();
			fpvae psk = new fpvae(ArraySlice<byte>.Empty);
			Optional<TlsExtension> selected = serverHello.wxrpn(ExtensionType.bdmnd);
			if (selected.HasValue)
			{
				Optional<TlsExtension> offered = clientHello.wxrpn(ExtensionType.bdmnd);
				PskSessionTicket ticket = null;
				foreach (PskSessionTicket candidate in channel.Settings.gnuzd)
				{
					if (ticket == null && offered.HasValue && candidate.Ticket.ToArray().AsSpan().SequenceEqual(offered.GetValue().As<pwhdy>().Offered.Identities[0].Identity.ToArray()))
					{
						ticket = candidate;
					}
				}
				if (ticket == null || selected.GetValue().As<pwhdy>().SelectedIdentity != 0 || channel.HashWith(ticket.Suite, ArraySlice<byte>.Empty).dmcyi != transcript.dmcyi)
				{
					return DataflowFailure.iwfdv("ClientWaitForServerHelloState - ServerHello selected a pre-shared key that was not offered for its suite.");
				}
				psk = new fpvae(ticket.Psk);
				channel.PskAccepted = true;
			}
			KeyScheduleResult keys;
			KeyScheduleResult early = channel.KeySchedule.vkyvn(channel.PeerRole, psk, transcript);
			if (pskOnly)
			{
				keys = channel.KeySchedule.tjtoq(early, transcript, Optional<PrivatePublicServerKeyPair>.None, null, suite);
			}
			else
			{
				using (PrivatePublicServerKeyPair sharedKeys = ownShare.WithOtherPartyPublicKey(serverShare.KeyExchange, ConnectionEnd.txvgr))
				{
					keys = channel.KeySchedule.tjtoq(early, transcript, sharedKeys, serverShare.Group, suite);
				}
			}
			channel.HandshakeKeys = keys;
			channel.Keys = keys;
			Optional<lbkas> session = this.uqytf.xqecj;
			if (session.HasValue)
			{
				session.GetValue().coorl = TlsUtils.CreateCipher(TlsProtocolVersion.qwamk, pskOnly ? NamedGroup.axptm : serverShare.Group, suite);
			}
			return new HandshakeTransition(this.Next(HandshakeStateId.vzwmw), medna.rrboy<mziyi>(), keys);
		}

		private Tls13Result<HandshakeTransition> Retry(dqnuj retryRequest, bnhng clientHello, StandardCipherSuite suite)
		{
			rwcgu channel = this.Channel;
			if (channel.Retried)
			{
				return DataflowFailure.dmlcd("ClientWaitForServerHelloState - A second HelloRetryRequest.");
			}
			Optional<TlsExtension> keyShareExtension = retryRequest.wxrpn(ExtensionType.ifyos);
			Optional<TlsExtension> cookie = retryRequest.wxrpn(ExtensionType.pkvjh);
			if (keyShareExtension.IsEmpty && cookie.IsEmpty)
			{
				return DataflowFailure.iwfdv("ClientWaitForServerHelloState - HelloRetryRequest would not change the ClientHello.");
			}
			if (keyShareExtension.HasValue)
			{
				NamedGroup group = keyShareExtension.GetValue().As<KeyShareClientHelloRetryRequestExtension>().SelectedGroup;
				bool offered = false;
				foreach (TlsKeyShare info in channel.Settings.xdtii)
				{
					offered |= info.vjadx == group;
				}
				if (!offered || channel.KeyShares.Exists(share => share.NamedGroup == group))
				{
					return DataflowFailure.iwfdv("ClientWaitForServerHelloState - HelloRetryRequest asks for a group that was not offered or already has a key share.");
				}
				foreach (PrivatePublicServerKeyPair share in channel.KeyShares)
				{
					share.Dispose();
				}
				channel.KeyShares.Clear();
				channel.KeyShares.Add(channel.KeyPairs.Create(ConnectionEnd.Client, group));
			}
			channel.Retried = true;
			channel.StartTranscript(suite, true);
			this.jfnwm(retryRequest);
			bnhng secondHello = ClientStartState.Build(channel, clientHello.jbjal, clientHello.otemy, cookie);
			this.jfnwm(secondHello);
			return new HandshakeTransition(this, new mziyi(secondHello, Optional<KeyScheduleResult>.None), Optional<KeyScheduleResult>.None);
		}
	}
}
