using HandshakeType = Rebex.Net.HandshakeType;

namespace pririvia
{
	/// <summary>
	/// The NewSessionTicket message (RFC 8446, 4.6.1).
	/// </summary>
	internal class NewSessionTicketMessage : ExtensionsHandshakeMessage
	{
		public const string MessageId = "NewSessionTicket";

		private static readonly Writer writer = new Writer();

		private readonly uint lifetime;

		private readonly uint ageAdd;

		[ommug]
		private readonly ArraySlice<byte> nonce;

		[ommug]
		private readonly ArraySlice<byte> ticket;

		public NewSessionTicketMessage(uint lifetime, uint ageAdd, ArraySlice<byte> nonce, ArraySlice<byte> ticket, rkqxa extensions) : base(extensions)
		{
			this.lifetime = lifetime;
			this.ageAdd = ageAdd;
			this.nonce = nonce;
			this.ticket = ticket;
		}

		public NewSessionTicketMessage(uint lifetime, uint ageAdd, ArraySlice<byte> nonce, ArraySlice<byte> ticket, rkqxa extensions, ArraySlice<byte> encoded) : base(extensions, encoded)
		{
			this.lifetime = lifetime;
			this.ageAdd = ageAdd;
			this.nonce = nonce;
			this.ticket = ticket;
		}

		/// <summary>
		/// ticket_lifetime in seconds.
		/// </summary>
		public uint Lifetime
		{
			get { return this.lifetime; }
		}

		/// <summary>
		/// ticket_age_add.
		/// </summary>
		public uint AgeAdd
		{
			get { return this.ageAdd; }
		}

		/// <summary>
		/// ticket_nonce.
		/// </summary>
		public ArraySlice<byte> Nonce
		{
			get { return this.nonce; }
		}

		/// <summary>
		/// The ticket.
		/// </summary>
		public ArraySlice<byte> Ticket
		{
			get { return this.ticket; }
		}

		public override string bctmp()
		{
			return MessageId;
		}

		protected override int wfrlc()
		{
			return 4 + 4 + 1 + this.nonce.Count + 2 + this.ticket.Count + this.ExtensionsLength;
		}

		protected override HandshakeType yagfi()
		{
			return HandshakeType.NewSessionTicket;
		}

		protected override Tls13Result<HandshakeTransition> umvri(HandshakeState visitor)
		{
			return visitor.VisitNewSessionTicket(this);
		}

		protected override ArraySlice<byte> Encode()
		{
			return writer.Write(this);
		}

		private sealed class Writer : rzeio<NewSessionTicketMessage>
		{
			protected override void pqyon(PacketStream stream, NewSessionTicketMessage value)
			{
				stream.WriteUInt16((ushort)(value.lifetime >> 16));
				stream.WriteUInt16((ushort)value.lifetime);
				stream.WriteUInt16((ushort)(value.ageAdd >> 16));
				stream.WriteUInt16((ushort)value.ageAdd);
				stream.zzlll((byte)value.nonce.Count);
				ayice.pggai(stream, value.nonce);
				stream.WriteUInt16((ushort)value.ticket.Count);
				ayice.pggai(stream, value.ticket);
				xgsnu(stream, value);
			}
		}
	}
}
