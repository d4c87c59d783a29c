using nkpvi = Rebex.Net.HandshakeType;
using System.Security.Cryptography;
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;

namespace pririvia
{
	/// <summary>
	/// The server waits for the client's Finished (RFC 8446, 4.4.4), checks its verify_data and
	/// takes the application keys in both directions; when the client offered a PSK key exchange
	/// mode that the server allows it sends a NewSessionTicket (4.6.1) for resumption.
	/// </summary>
	internal class ServerWaitForFinishedState : gqvsh
	{
		private static readonly byte[] TicketNonce = { 0 };

		public ServerWaitForFinishedState(atlwj owner, rwcgu channel, gqvsh previousState) : base(owner, channel, previousState, kpxxc.vlthb)
		{
		}

		public override flzud<rmjbh> VisitFinished(Tls13FinishedMessage message)
		{
			rwcgu channel = this.Channel;
			byte[] expected = channel.VerifyData(channel.HandshakeKeys.gjwzy.suijr);
			if (!CryptographicOperations.FixedTimeEquals(expected, message.VerifyData.dtjxj()))
			{
				return tydyl.qsxhk("ServerWaitForFinishedState - The client's Finished does not verify.");
			}
			this.jfnwm(message);
			retps transcript = this.enxnb.bxzeb();
			jpvze applicationKeys = channel.KeySchedule.sukjw(channel.Keys.bxzeb());
			jpvze keys = channel.KeySchedule.yhvne(applicationKeys, transcript);
			channel.Keys = keys;
			snefs<TlsExtension> modes = this.edsnv.bxzeb().wxrpn(ulljb.bxyrf);
			if (modes.wihny || !(Allows(channel.Settings, PskKeyExchangeMode.psk_dhe_ke) && modes.bxzeb().balyw<cawsf>().mqpxg() || Allows(channel.Settings, PskKeyExchangeMode.psk_ke) && modes.bxzeb().balyw<cawsf>().cswhn()))
			{
				return this.Go(this.Next(kpxxc.uwerr));
			}
			byte[] psk = ((tzply<byte>)czfez.tmwyj(keys.gjwzy.bqvvp, mhqsw.vrlba, new tzupz(TicketNonce), (int)transcript.yzutt, transcript.dmcyi)).dtjxj();
			uint ageAdd = System.BitConverter.ToUInt32(RandomNumberGenerator.GetBytes(4), 0);
			snefs<lbkas> session = this.uqytf.xqecj;
			ServerSessionTicket ticket = new ServerSessionTicket(channel.Suite, psk, ageAdd, session.nfdht ? session.bxzeb().ceozc : null);
			NewSessionTicketMessage newSessionTicket = new NewSessionTicketMessage(ServerSessionTicket.Lifetime, ageAdd, TicketNonce, ticket.Seal(), TlsExtensionCollection.Rent());
			return new rmjbh(this.Next(kpxxc.uwerr), new mziyi(newSessionTicket, keys), keys);
		}

		/// <summary>
		/// Whether the settings allow the PSK key exchange mode.
		/// </summary>
		public static bool Allows(jlhvt settings, PskKeyExchangeMode mode)
		{
			for (int i = 0; i < settings.ncuwj.blagq; i++)
			{
				if (settings.ncuwj[i] == mode)
				{
					return true;
				}
			}
			return false;
		}
	}
}
