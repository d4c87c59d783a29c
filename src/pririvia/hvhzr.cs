using HandshakeType = Rebex.Net.HandshakeType;

namespace pririvia
{
	/// <summary>
	/// The TLS 1.3 Certificate message (RFC 8446, 4.4.2).
	/// </summary>
	internal class hvhzr : Tls13HandshakeMessage
	{
		public const string MessageId = "Certificate";

		private static readonly nyagi writer = new nyagi();

		[ommug]
		private readonly ArraySlice<byte> context;

		[ommug]
		private readonly ArraySlice<CertificateEntry> entries;

		public hvhzr(ArraySlice<byte> context, ArraySlice<CertificateEntry> entries)
		{
			this.context = context;
			this.entries = entries;
		}

		public hvhzr(ArraySlice<byte> context, ArraySlice<CertificateEntry> entries, ArraySlice<byte> encoded) : base(encoded)
		{
			this.context = context;
			this.entries = entries;
		}

		/// <summary>
		/// certificate_request_context.
		/// </summary>
		public ArraySlice<byte> usmuj
		{
			get { return this.context; }
		}

		/// <summary>
		/// The certificate entries, the end-entity one first.
		/// </summary>
		public ArraySlice<CertificateEntry> uzkbw
		{
			get { return this.entries; }
		}

		public override string bctmp()
		{
			return MessageId;
		}

		protected override int wfrlc()
		{
			return 1 + this.context.Count + 3 + dtzun.gvppe(this.entries);
		}

		protected override HandshakeType yagfi()
		{
			return HandshakeType.Certificate;
		}

		protected override Tls13Result<HandshakeTransition> umvri(HandshakeState visitor)
		{
			return visitor.VisitCertificate(this);
		}

		protected override ArraySlice<byte> Encode()
		{
			return writer.Write(this);
		}

		protected override void hhkra(bool disposing)
		{
			if (disposing)
			{
				foreach (CertificateEntry entry in this.entries)
				{
					entry.Dispose();
				}
			}
		}
	}
}
