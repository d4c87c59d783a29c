
namespace pririvia
{
	/// <summary>
	/// The handshake is complete (RFC 8446, 4.6): the client keeps each NewSessionTicket with the
	/// pre-shared key it stands for as the session's ticket for resumption, and either end answers a KeyUpdate by taking the peer's next keys and, when
	/// asked, updating its own with a KeyUpdate of its own.
	/// </summary>
	internal class ConnectedState : gqvsh
	{
		public ConnectedState(atlwj owner, rwcgu channel, gqvsh previousState, HandshakeStateId id) : base(owner, channel, previousState, id)
		{
		}

		public override Tls13Result<HandshakeTransition> VisitNewSessionTicket(NewSessionTicketMessage message)
		{
			if (this.qsexj == ConnectionEnd.txvgr)
			{
				return this.Unexpected(message);
			}
			rwcgu channel = this.Channel;
			channel.Tickets.Add(message);
			KeyScheduleResult keys = channel.Keys.GetValue();
			byte[] psk = ((ArraySlice<byte>)czfez.tmwyj(keys.gjwzy.bqvvp, mhqsw.vrlba, new tzupz(message.Nonce), keys.gjwzy.bqvvp.rxrbg.Count, keys.umuex)).ToArray();
			Optional<lbkas> session = this.uqytf.xqecj;
			if (session.HasValue)
			{
				session.GetValue().aotnq = new PskSessionTicket(message.Ticket, psk, channel.Suite, message.AgeAdd, message.Lifetime, System.DateTime.UtcNow);
			}
			return this.Go(this);
		}

		public override Tls13Result<HandshakeTransition> VisitKeyUpdate(KeyUpdateMessage message)
		{
			rwcgu channel = this.Channel;
			KeyScheduleResult keys = this.UpdateReceiving(channel.Keys.GetValue());
			channel.Keys = keys;
			if (!message.UpdateRequested)
			{
				return new HandshakeTransition(this, medna.rrboy<mziyi>(), keys);
			}
			return this.SendKeyUpdate(false);
		}

		public override Tls13Result<HandshakeTransition> VisitKeyUpdateRequest(dntlj message)
		{
			return this.SendKeyUpdate(true);
		}

		private Tls13Result<HandshakeTransition> SendKeyUpdate(bool updateRequested)
		{
			rwcgu channel = this.Channel;
			KeyScheduleResult keys = channel.Keys.GetValue();
			KeyScheduleResult updated = this.UpdateSending(keys);
			channel.Keys = updated;
			return new HandshakeTransition(this, new mziyi(new KeyUpdateMessage(updateRequested), keys), updated);
		}

		// The key schedule takes the other end's role, so a client's keys are those of role txvgr,
		// for which nnrdw updates the client secret and the keys it sends with and vwspn the server
		// secret and the keys it receives with. A server's keys (role botwi) hold them the other way
		// round, so the server updates them itself.
		private KeyScheduleResult UpdateSending(KeyScheduleResult keys)
		{
			return this.qsexj == ConnectionEnd.txvgr ? this.UpdateServer(keys, true) : this.Channel.KeySchedule.nnrdw(keys);
		}

		private KeyScheduleResult UpdateReceiving(KeyScheduleResult keys)
		{
			return this.qsexj == ConnectionEnd.txvgr ? this.UpdateServer(keys, false) : this.Channel.KeySchedule.vwspn(keys);
		}

		// The next server secret and send keys, or the next client secret and receive keys (RFC 8446, 7.2).
		private KeyScheduleResult UpdateServer(KeyScheduleResult current, bool sending)
		{
			KeyScheduleResult updated = this.Channel.KeySchedule.pbujs(current);
			rqadu secrets = current.gjwzy;
			rqadu next = updated.gjwzy;
			KeyScheduleResult result = new otoyy(current.oxkck, current.krmps, sending ? updated.zkklu : current.zkklu, sending ? current.gmmob : updated.gmmob, Optional<IWriteIVSetter>.None, Optional<IReadIVSetter>.None, new rqadu(secrets.fpvfw, sending ? secrets.suijr : next.suijr, sending ? next.opuvg : secrets.opuvg, secrets.ypqon, secrets.bqvvp), current.umuex, current.ijuub, (Optional<KeyScheduleResult>)(KeyScheduleResult)null, sending ? current.mnvef.mlkea() : current.mnvef.wzner(), default(ArraySlice<byte>?)).lzver();
			if (sending)
			{
				current.cgogt();
				updated.yifvl();
			}
			else
			{
				current.yifvl();
				updated.cgogt();
			}
			return result;
		}
	}
}
