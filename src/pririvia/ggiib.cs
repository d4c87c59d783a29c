using HandshakeType = Rebex.Net.HandshakeType;

namespace pririvia
{
	/// <summary>
	/// The CertificateRequest message (RFC 8446, 4.3.2).
	/// </summary>
	internal class ggiib : ExtensionsHandshakeMessage
	{
		public const string MessageId = "CertificateRequest";

		private static readonly qwglw writer = new qwglw();

		[ommug]
		private readonly ArraySlice<byte> context;

		public ggiib(ArraySlice<byte> context, rkqxa extensions) : base(extensions)
		{
			this.context = context;
		}

		public ggiib(ArraySlice<byte> context, rkqxa extensions, ArraySlice<byte> encoded) : base(extensions, encoded)
		{
			this.context = context;
		}

		/// <summary>
		/// certificate_request_context.
		/// </summary>
		public ArraySlice<byte> iyahv
		{
			get { return this.context; }
		}

		public override string bctmp()
		{
			return MessageId;
		}

		protected override int wfrlc()
		{
			return 1 + this.context.Count + this.ExtensionsLength;
		}

		protected override HandshakeType yagfi()
		{
			return HandshakeType.CertificateRequest;
		}

		protected override Tls13Result<HandshakeTransition> umvri(HandshakeState visitor)
		{
			return visitor.VisitCertificateRequest(this);
		}

		protected override ArraySlice<byte> Encode()
		{
			return writer.Write(this);
		}
	}
}
