using HandshakeType = Rebex.Net.HandshakeType;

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
		private readonly ArraySlice<byte> signature;

		public qiibd(TlsSignatureSchemeID algorithm, ArraySlice<byte> signature)
		{
			this.algorithm = algorithm;
			this.signature = signature;
		}

		public qiibd(TlsSignatureSchemeID algorithm, ArraySlice<byte> signature, ArraySlice<byte> encoded) : base(encoded)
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
		public ArraySlice<byte> ptjze
		{
			get { return this.signature; }
		}

		public override string bctmp()
		{
			return MessageId;
		}

		protected override int wfrlc()
		{
			return 2 + 2 + this.signature.Count;
		}

		protected override HandshakeType yagfi()
		{
			return HandshakeType.CertificateVerify;
		}

		protected override Tls13Result<HandshakeTransition> umvri(HandshakeState visitor)
		{
			return visitor.VisitCertificateVerify(this);
		}

		protected override ArraySlice<byte> Encode()
		{
			return writer.Write(this);
		}
	}
}
