using HandshakeType = Rebex.Net.HandshakeType;

namespace pririvia
{
	/// <summary>
	/// The TLS 1.3 Finished message (RFC 8446, 4.4.4).
	/// </summary>
	internal class Tls13FinishedMessage : Tls13HandshakeMessage
	{
		public const string MessageId = "Finished";

		private static readonly Writer writer = new Writer();

		[ommug]
		private readonly ArraySlice<byte> verifyData;

		public Tls13FinishedMessage(ArraySlice<byte> verifyData)
		{
			this.verifyData = verifyData;
		}

		public Tls13FinishedMessage(ArraySlice<byte> verifyData, ArraySlice<byte> encoded) : base(encoded)
		{
			this.verifyData = verifyData;
		}

		/// <summary>
		/// verify_data.
		/// </summary>
		public ArraySlice<byte> VerifyData
		{
			get { return this.verifyData; }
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
			return this.verifyData.Count;
		}

		protected override HandshakeType yagfi()
		{
			return HandshakeType.Finished;
		}

		protected override Tls13Result<HandshakeTransition> umvri(HandshakeState visitor)
		{
			return visitor.VisitFinished(this);
		}

		protected override ArraySlice<byte> Encode()
		{
			return writer.Write(this);
		}

		private sealed class Writer : rzeio<Tls13FinishedMessage>
		{
			protected override void pqyon(PacketStream stream, Tls13FinishedMessage value)
			{
				ayice.pggai(stream, value.verifyData);
			}
		}
	}
}
