using nkpvi = Rebex.Net.HandshakeType;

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
		private readonly tzply<byte> context;

		public ggiib(tzply<byte> context, rkqxa extensions) : base(extensions)
		{
			this.context = context;
		}

		public ggiib(tzply<byte> context, rkqxa extensions, tzply<byte> encoded) : base(extensions, encoded)
		{
			this.context = context;
		}

		/// <summary>
		/// certificate_request_context.
		/// </summary>
		public tzply<byte> iyahv
		{
			get { return this.context; }
		}

		public override string bctmp()
		{
			return MessageId;
		}

		protected override int wfrlc()
		{
			return 1 + this.context.igxxi + this.ExtensionsLength;
		}

		protected override nkpvi yagfi()
		{
			return nkpvi.CertificateRequest;
		}

		protected override flzud<HandshakeTransition> umvri(HandshakeState visitor)
		{
			return visitor.VisitCertificateRequest(this);
		}

		protected override tzply<byte> Encode()
		{
			return writer.Write(this);
		}
	}
}
