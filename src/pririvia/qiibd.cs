using nkpvi = Rebex.Net.HandshakeType;

namespace pririvia
{
	/// <summary>
	/// The CertificateVerify message (RFC 8446, 4.4.3).
	/// </summary>
	internal class qiibd : Tls13HandshakeMessage
	{
		public const string MessageId = "CertificateVerify";

		private static readonly qqeel writer = new qqeel();

		private readonly TlsSignatureSchemeID algorithm;

		[ommug]
		private readonly tzply<byte> signature;

		public qiibd(TlsSignatureSchemeID algorithm, tzply<byte> signature)
		{
			this.algorithm = algorithm;
			this.signature = signature;
		}

		public qiibd(TlsSignatureSchemeID algorithm, tzply<byte> signature, tzply<byte> encoded) : base(encoded)
		{
			this.algorithm = algorithm;
			this.signature = signature;
		}

		/// <summary>
		/// The signature scheme.
		/// </summary>
		public TlsSignatureSchemeID jlnjp
		{
			get { return this.algorithm; }
		}

		/// <summary>
		/// The signature.
		/// </summary>
		public tzply<byte> ptjze
		{
			get { return this.signature; }
		}

		public override string bctmp()
		{
			return MessageId;
		}

		protected override int wfrlc()
		{
			return 2 + 2 + this.signature.igxxi;
		}

		protected override nkpvi yagfi()
		{
			return nkpvi.CertificateVerify;
		}

		protected override flzud<HandshakeTransition> umvri(HandshakeState visitor)
		{
			return visitor.VisitCertificateVerify(this);
		}

		protected override tzply<byte> Encode()
		{
			return writer.Write(this);
		}
	}
}
