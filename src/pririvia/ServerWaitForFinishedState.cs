using System.Security.Cryptography;
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;

namespace pririvia
{
	/// <summary>
	/// The server waits for the client's Finished (RFC 8446, 4.4.4), checks its verify_data and
	/// takes the application keys in both directions; unless the client's PSK key exchange modes
	/// have none that the server allows it sends a NewSessionTicket (4.6.1) whose pre-shared key the
	/// server's ticket cache keeps for resumption.
	/// </summary>
	internal class ServerWaitForFinishedState : gqvsh
	{
		private const int NonceLength = 8;

		private const int TicketLength = 32;

		private const uint TicketLifetime = 7200;

		public ServerWaitForFinishedState(atlwj owner, rwcgu channel, gqvsh previousState) : base(owner, channel, previousState, HandshakeStateId.vlthb)
		{
		}

		public override Tls13Result<HandshakeTransition> VisitFinished(Tls13FinishedMessage message)
		{
			rwcgu channel = this.Channel;
			byte[] expected = channel.VerifyData(channel.HandshakeKeys.gjwzy.suijr);
			if (!CryptographicOperations.FixedTimeEquals(expected, message.VerifyData.ToArray()))
			{
				return DataflowFailure.qsxhk("ServerWaitForFinishedState - The client's Finished does not verify.");
			}
			this.jfnwm(message);
			retps transcript = this.enxnb.GetValue();
			KeyScheduleResult applicationKeys = channel.KeySchedule.sukjw(channel.Keys.GetValue());
			KeyScheduleResult keys = channel.KeySchedule.yhvne(applicationKeys, transcript);
			channel.Keys = keys;
			Optional<TlsExtension> modes = this.edsnv.GetValue().wxrpn(ExtensionType.bxyrf);
			if (modes.HasValue && !(Allows(channel.Settings, PskKeyExchangeMode.psk_dhe_ke) && modes.GetValue().As<cawsf>().mqpxg() || Allows(channel.Settings, PskKeyExchangeMode.psk_ke) && modes.GetValue().As<cawsf>().cswhn()))
			{
				return this.Go(this.Next(HandshakeStateId.uwerr));
			}
			byte[] nonce = RandomNumberGenerator.GetBytes(NonceLength);
			byte[] identity = RandomNumberGenerator.GetBytes(TicketLength);
			byte[] psk = ((ArraySlice<byte>)czfez.tmwyj(keys.gjwzy.bqvvp, mhqsw.vrlba, new tzupz(nonce), (int)transcript.yzutt, transcript.dmcyi)).ToArray();
			uint ageAdd = System.BitConverter.ToUInt32(RandomNumberGenerator.GetBytes(4), 0);
			Cache(this.uqytf).Add(new PskSessionTicket(identity, psk, channel.Suite, ageAdd, TicketLifetime, System.DateTime.UtcNow));
			NewSessionTicketMessage newSessionTicket = new NewSessionTicketMessage(TicketLifetime, ageAdd, nonce, identity, TlsExtensionCollection.Rent());
			return new HandshakeTransition(this.Next(HandshakeStateId.uwerr), new mziyi(newSessionTicket, keys), keys);
		}

		/// <summary>
		/// Whether the settings allow the PSK key exchange mode.
		/// </summary>
		public static bool Allows(jlhvt settings, PskKeyExchangeMode mode)
		{
			for (int i = 0; i < settings.ncuwj.Count; i++)
			{
				if (settings.ncuwj[i] == mode)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The ticket cache of the services, or the one the servers share.
		/// </summary>
		public static zcjtj Cache(ijnsf services)
		{
			return services.mdbnt.HasValue ? services.mdbnt.GetValue() : Tls13TicketCache.Shared;
		}
	}
}
