using System;
using System.Security.Cryptography;

namespace pririvia
{
	/// <summary>
	/// The server waits for the client's Finished (RFC 8446, 4.4.4), checks its verify_data, takes
	/// the application keys in both directions and sends a NewSessionTicket (4.6.1) whose
	/// pre-shared key the server's ticket cache keeps for resumption.
	/// </summary>
	internal class ServerWaitForFinishedState : gqvsh
	{
		private const int NonceLength = 8;

		private const int TicketLength = 32;

		private const uint TicketLifetime = 7200;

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
			jpvze applicationKeys = channel.KeySchedule.yhvne(channel.KeySchedule.sukjw(channel.Keys.bxzeb()), this.enxnb.bxzeb());
			channel.Keys = applicationKeys;
			byte[] nonce = RandomNumberGenerator.GetBytes(NonceLength);
			byte[] identity = RandomNumberGenerator.GetBytes(TicketLength);
			uint ageAdd = BitConverter.ToUInt32(RandomNumberGenerator.GetBytes(4), 0);
			eosff resumptionSecret = applicationKeys.gjwzy.bqvvp;
			byte[] psk = ((tzply<byte>)czfez.tmwyj(resumptionSecret, mhqsw.vrlba, new tzupz(nonce), resumptionSecret.rxrbg.igxxi, applicationKeys.umuex)).dtjxj();
			(this.uqytf.mdbnt.nfdht ? this.uqytf.mdbnt.bxzeb() : Tls13TicketCache.Shared).Add(new pnjfi(identity, psk, channel.Suite, ageAdd, TicketLifetime, DateTime.UtcNow));
			NewSessionTicketMessage ticket = new NewSessionTicketMessage(TicketLifetime, ageAdd, nonce, identity, TlsExtensionCollection.Rent());
			return new rmjbh(this.Next(kpxxc.uwerr), new mziyi(ticket, applicationKeys), applicationKeys);
		}
	}
}
