using nkpvi = Rebex.Net.HandshakeType;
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
	/// a key share for each group the settings generate one for, and waits for the ServerHello.
	/// </summary>
	internal class ClientStartState : gqvsh
	{
		private const int RandomLength = 32;

		private static readonly byte[] StatusRequest = { 0, 5, 1, 0, 0, 0, 0 };

		public ClientStartState(atlwj owner, rwcgu channel) : base(owner, channel, null, kpxxc.voeog)
		{
		}

		public override flzud<rmjbh> VisitClientStart(wvcwy message)
		{
			rwcgu channel = this.Channel;
			channel.Settings = message.fkcdy;
			channel.Keep(message);
			foreach (ihvgf group in channel.Settings.oetbv)
			{
				channel.KeyShares.Add(channel.KeyPairs.Create(kzcfd.Client, group));
			}
			byte[] random = RandomNumberGenerator.GetBytes(RandomLength);
			byte[] sessionId = channel.Settings.zyhli ? RandomNumberGenerator.GetBytes(RandomLength) : new byte[0];
			bnhng clientHello = Build(channel, random, sessionId, snefs<TlsExtension>.mxgcc);
			this.jfnwm(clientHello);
			return new rmjbh(this.Next(kpxxc.yowin), new mziyi(clientHello, snefs<jpvze>.mxgcc), snefs<jpvze>.mxgcc);
		}

		/// <summary>
		/// Makes a ClientHello of the settings and the key shares of the channel; after a
		/// HelloRetryRequest with the same random and session id, and its cookie.
		/// </summary>
		public static bnhng Build(rwcgu channel, tzply<byte> random, tzply<byte> sessionId, snefs<TlsExtension> cookie)
		{
			jlhvt settings = channel.Settings;
			TlsExtensionCollection extensions = TlsExtensionCollection.Rent();
			rooav serverName = settings.lqxkc;
			IPAddress address;
			if (serverName.klpdt && !IPAddress.TryParse(serverName.gqhzd, out address))
			{
				extensions.AddUnique(new yxgxg((jxaao<rooav>)serverName, nkpvi.ClientHello));
			}
			List<ihvgf> groups = new List<ihvgf>();
			foreach (lruqj info in settings.xdtii)
			{
				groups.Add(info.vjadx);
			}
			extensions.AddUnique(new NamedGroupListClientHelloExtension(groups.ToArray(), nkpvi.ClientHello));
			extensions.AddUnique(new jtygs(ulljb.nvxap, settings.veksk, nkpvi.ClientHello));
			if (settings.lmmvh)
			{
				extensions.AddUnique(new wcjoh(StatusRequest, nkpvi.ClientHello));
			}
			if (settings.bseze.nfdht)
			{
				string[] protocols = settings.bseze.bxzeb().GetApplicationLayerProtocols();
				if (protocols != null && protocols.Length > 0)
				{
					extensions.AddUnique(new ApplicationLayerProtocolNegotiationExtension((jxaao<string>)protocols, nkpvi.ClientHello));
				}
			}
			List<sfjwy> versions = new List<sfjwy>();
			versions.Add(sfjwy.qwamk);
			if (settings.vsosv.qzdkg.bofex(sfjwy.ksvou))
			{
				versions.Add(sfjwy.ksvou);
			}
			extensions.AddUnique(new xwuwx((jxaao<sfjwy>)versions.ToArray(), nkpvi.ClientHello));
			List<KeyShareEntry> shares = new List<KeyShareEntry>();
			foreach (icdfv share in channel.KeyShares)
			{
				shares.Add(new KeyShareEntry(share.qguky, share.wrtrm));
			}
			extensions.AddUnique(new KeyShareClientHelloExtension((jxaao<KeyShareEntry>)shares.ToArray(), nkpvi.ClientHello));
			if (cookie.nfdht)
			{
				extensions.AddUnique(new wcxmr(cookie.bxzeb().Data, nkpvi.ClientHello));
			}
			tzply<StandardCipherSuite> suites = settings.tpdqd;
			ushort[] suiteCodes = new ushort[suites.igxxi];
			for (int i = 0; i < suiteCodes.Length; i++)
			{
				suiteCodes[i] = (ushort)suites[i];
			}
			return new bnhng(sfjwy.ksvou, random, sessionId, suiteCodes, new byte[] { 0 }, extensions);
		}
	}
}
