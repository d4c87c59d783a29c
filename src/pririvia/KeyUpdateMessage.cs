using HandshakeType = Rebex.Net.HandshakeType;

namespace pririvia
{
	/// <summary>
	/// The KeyUpdate message (RFC 8446, 4.6.3).
	/// </summary>
	internal class KeyUpdateMessage : Tls13HandshakeMessage
	{
		public const string MessageId = "KeyUpdate";

		private static readonly Writer writer = new Writer();

		private readonly bool updateRequested;

		public KeyUpdateMessage(bool updateRequested)
		{
			this.updateRequested = updateRequested;
		}

		public KeyUpdateMessage(bool updateRequested, ArraySlice<byte> encoded) : base(encoded)
		{
			this.updateRequested = updateRequested;
		}

		/// <summary>
		/// Whether the sender asks the receiver to update its sending keys too.
		/// </summary>
		public bool UpdateRequested
		{
			get { return this.updateRequested; }
		}

		public override string bctmp()
		{
			return MessageId;
		}

		public override Optional<VoidResult> ipiqy()
		{
			return VoidResult.tayck;
		}

		protected override int wfrlc()
		{
			return 1;
		}

		protected override HandshakeType yagfi()
		{
			return HandshakeType.KeyUpdate;
		}

		protected override Tls13Result<HandshakeTransition> umvri(HandshakeState visitor)
		{
			return visitor.VisitKeyUpdate(this);
		}

		protected override ArraySlice<byte> Encode()
		{
			return writer.Write(this);
		}

		private sealed class Writer : rzeio<KeyUpdateMessage>
		{
			protected override void pqyon(PacketStream stream, KeyUpdateMessage value)
			{
				stream.zzlll(value.updateRequested ? (byte)1 : (byte)0);
			}
		}
	}
}
