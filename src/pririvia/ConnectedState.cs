using nkpvi = Rebex.Net.HandshakeType;

namespace pririvia
{
	/// <summary>
	/// The handshake is complete (RFC 8446, 4.6): the client keeps each NewSessionTicket with the
	/// pre-shared key it stands for as the session's ticket for resumption, and either end answers a KeyUpdate by taking the peer's next keys and, when
	/// asked, updating its own with a KeyUpdate of its own.
	/// </summary>
	internal class ConnectedState : gqvsh
	{
		public ConnectedState(atlwj owner, rwcgu channel, gqvsh previousState, kpxxc id) : base(owner, channel, previousState, id)
		{
		}

		public override flzud<rmjbh> VisitNewSessionTicket(NewSessionTicketMessage message)
		{
			if (this.qsexj == kzcfd.txvgr)
			{
				return this.Unexpected(message);
			}
			rwcgu channel = this.Channel;
			channel.Tickets.Add(message);
			jpvze keys = channel.Keys.bxzeb();
			byte[] psk = ((tzply<byte>)czfez.tmwyj(keys.gjwzy.bqvvp, mhqsw.vrlba, new tzupz(message.Nonce), keys.gjwzy.bqvvp.rxrbg.igxxi, keys.umuex)).dtjxj();
			snefs<lbkas> session = this.uqytf.xqecj;
			if (session.nfdht)
			{
				session.bxzeb().aotnq = new pnjfi(message.Ticket, psk, channel.Suite, message.AgeAdd, message.Lifetime, System.DateTime.UtcNow);
			}
			return this.Go(this);
		}

		public override flzud<rmjbh> VisitKeyUpdate(KeyUpdateMessage message)
		{
			rwcgu channel = this.Channel;
			jpvze keys = this.UpdateReceiving(channel.Keys.bxzeb());
			channel.Keys = keys;
			if (!message.UpdateRequested)
			{
				return new rmjbh(this, medna.rrboy<mziyi>(), keys);
			}
			return this.SendKeyUpdate(false);
		}

		public override flzud<rmjbh> VisitKeyUpdateRequest(dntlj message)
		{
			return this.SendKeyUpdate(true);
		}

		private flzud<rmjbh> SendKeyUpdate(bool updateRequested)
		{
			rwcgu channel = this.Channel;
			jpvze keys = channel.Keys.bxzeb();
			jpvze updated = this.UpdateSending(keys);
			channel.Keys = updated;
			return new rmjbh(this, new mziyi(new KeyUpdateMessage(updateRequested), keys), updated);
		}

		// The key schedule takes the other end's role, so the client's secret is the one the
		// client sends with and the server receives with.
		private jpvze UpdateSending(jpvze keys)
		{
			return this.qsexj == kzcfd.txvgr ? this.Channel.KeySchedule.vwspn(keys) : this.Channel.KeySchedule.nnrdw(keys);
		}

		private jpvze UpdateReceiving(jpvze keys)
		{
			return this.qsexj == kzcfd.txvgr ? this.Channel.KeySchedule.nnrdw(keys) : this.Channel.KeySchedule.vwspn(keys);
		}
	}
}
