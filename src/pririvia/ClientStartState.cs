using HandshakeType = Rebex.Net.HandshakeType;
using System;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography;
using HttpLib;
using Rebex.Net.Tls13;

namespace pririvia
{
	/// <summary>
	/// The client's first state: on the start step it sends the ClientHello (RFC 8446, 4.1.2) with
	/// a key share for each group the settings generate one for and, when the settings hold a
	/// session ticket, its pre-shared key with the binder (4.2.11), and waits for the ServerHello.
	/// </summary>
	internal class ClientStartState : gqvsh
	{
		private const int RandomLength = 32;

		private static readonly byte[] StatusRequest = { 0, 5, 1, 0, 0, 0, 0 };

		public ClientStartState(atlwj owner, rwcgu channel) : base(owner, channel, null, HandshakeStateId.voeog)
		{
		}

		public override Tls13Result<HandshakeTransition> VisitClientStart(wvcwy message)
		{
			rwcgu channel = this.Channel;
			channel.Settings = message.fkcdy;
			channel.Keep(message);
			foreach (NamedGroup group in channel.Settings.oetbv)
			{
				channel.KeyShares.Add(channel.KeyPairs.Create(ConnectionEnd.Client, group));
			}
			byte[] random = RandomNumberGenerator.GetBytes(RandomLength);
			byte[] sessionId = channel.Settings.zyhli ? RandomNumberGenerator.GetBytes(RandomLength) : new byte[0];
			bnhng clientHello = Build(channel, random, sessionId, Optional<TlsExtension>.None);
			this.jfnwm(clientHello);
			return new HandshakeTransition(this.Next(HandshakeStateId.yowin), new mziyi(clientHello, Optional<KeyScheduleResult>.None), Optional<KeyScheduleResult>.None);
		}

		/// <summary>
		/// Makes a ClientHello of the settings and the key shares of the channel; after a
		/// HelloRetryRequest with the same random and session id, and its cookie.
		/// </summary>
		public static bnhng Build(rwcgu channel, ArraySlice<byte> random, ArraySlice<byte> sessionId, Optional<TlsExtension> cookie)
		{
			Optional<PskSessionTicket> offered = OfferedTicket(channel);
			if (offered.IsEmpty)
			{
				return Build(channel, random, sessionId, cookie, Optional<pwhdy>.None, false);
			}
			PskSessionTicket ticket = offered.GetValue();
			KeyScheduleResult early = channel.KeySchedule.vkyvn(channel.PeerRole, new fpvae(ticket.Psk), channel.HashWith(ticket.Suite, ArraySlice<byte>.Empty));
			byte[] placeholder = new byte[early.gjwzy.ypqon.nectw.Count];
			uint age = ticket.ObfuscatedAge(DateTime.UtcNow);
			bnhng truncated = Build(channel, random, sessionId, cookie, PreSharedKey(ticket, age, placeholder), true);
			byte[] binder = rwcgu.Hmac(early.gjwzy.ypqon, channel.HashWith(ticket.Suite, truncated.jqwbb));
			return Build(channel, random, sessionId, cookie, PreSharedKey(ticket, age, binder), false);
		}

		// The first ticket of the settings whose suite the client offers, if its lifetime lasts.
		private static Optional<PskSessionTicket> OfferedTicket(rwcgu channel)
		{
			foreach (PskSessionTicket ticket in channel.Settings.gnuzd)
			{
				if (ticket.Psk != null && channel.Settings.tpdqd.bofex(ticket.Suite) && DateTime.UtcNow < ticket.Received.AddSeconds(ticket.Lifetime))
				{
					return ticket;
				}
			}
			return Optional<PskSessionTicket>.None;
		}

		private static Optional<pwhdy> PreSharedKey(PskSessionTicket ticket, uint age, byte[] binder)
		{
			OfferedPskEntry entry = new OfferedPskEntry(new PskIdentity(ticket.Ticket, age), new PskBinder(binder));
			return new pwhdy(entry, HandshakeType.ClientHello);
		}

		private static bnhng Build(rwcgu channel, ArraySlice<byte> random, ArraySlice<byte> sessionId, Optional<TlsExtension> cookie, Optional<pwhdy> preSharedKey, bool truncated)
		{
			jlhvt settings = channel.Settings;
			TlsExtensionCollection extensions = TlsExtensionCollection.Rent();
			ServerName serverName = settings.lqxkc;
			IPAddress address;
			if (serverName.klpdt && !IPAddress.TryParse(serverName.gqhzd, out address))
			{
				extensions.AddUnique(new yxgxg((OneOrMany<ServerName>)serverName, HandshakeType.ClientHello));
			}
			List<NamedGroup> groups = new List<NamedGroup>();
			foreach (TlsKeyShare info in settings.xdtii)
			{
				groups.Add(info.vjadx);
			}
			extensions.AddUnique(new NamedGroupListClientHelloExtension(groups.ToArray(), HandshakeType.ClientHello));
			extensions.AddUnique(new jtygs(ExtensionType.nvxap, settings.veksk, HandshakeType.ClientHello));
			if (settings.lmmvh)
			{
				extensions.AddUnique(new wcjoh(StatusRequest, HandshakeType.ClientHello));
			}
			if (settings.bseze.HasValue)
			{
				string[] protocols = settings.bseze.GetValue().GetApplicationLayerProtocols();
				if (protocols != null && protocols.Length > 0)
				{
					extensions.AddUnique(new ApplicationLayerProtocolNegotiationExtension((OneOrMany<string>)protocols, HandshakeType.ClientHello));
				}
			}
			List<TlsProtocolVersion> versions = new List<TlsProtocolVersion>();
			versions.Add(TlsProtocolVersion.qwamk);
			if (settings.vsosv.qzdkg.bofex(TlsProtocolVersion.ksvou))
			{
				versions.Add(TlsProtocolVersion.ksvou);
			}
			extensions.AddUnique(new xwuwx((OneOrMany<TlsProtocolVersion>)versions.ToArray(), HandshakeType.ClientHello));
			List<KeyShareEntry> shares = new List<KeyShareEntry>();
			foreach (PrivatePublicServerKeyPair share in channel.KeyShares)
			{
				shares.Add(new KeyShareEntry(share.NamedGroup, share.PublicKey));
			}
			extensions.AddUnique(new KeyShareClientHelloExtension((OneOrMany<KeyShareEntry>)shares.ToArray(), HandshakeType.ClientHello));
			if (cookie.HasValue)
			{
				extensions.AddUnique(new wcxmr(cookie.GetValue().Data, HandshakeType.ClientHello));
			}
			if (preSharedKey.HasValue)
			{
				extensions.AddUnique(new cawsf(settings.ncuwj, HandshakeType.ClientHello));
				extensions.AddUnique(preSharedKey.GetValue());
			}
			ArraySlice<StandardCipherSuite> suites = settings.tpdqd;
			ushort[] suiteCodes = new ushort[suites.Count];
			for (int i = 0; i < suiteCodes.Length; i++)
			{
				suiteCodes[i] = (ushort)suites[i];
			}
			if (settings.vsosv.qzdkg.bofex(TlsProtocolVersion.ksvou) && settings.bseze.HasValue)
			{
				suiteCodes = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Concat(suiteCodes, Tls12Client.GetLegacySuiteCodes(settings.bseze.GetValue())));
			}
			return new bnhng(TlsProtocolVersion.ksvou, random, sessionId, suiteCodes, new byte[] { 0 }, extensions, truncated ? preSharedKey : Optional<pwhdy>.None);
		}
	}
}
