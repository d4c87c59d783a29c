using HandshakeType = Rebex.Net.HandshakeType;

namespace pririvia
{
	/// <summary>
	/// The EncryptedExtensions message (RFC 8446, 4.3.1).
	/// </summary>
	internal class kybxk : ExtensionsHandshakeMessage
	{
		public const string MessageId = "EncryptedExtensions";

		private static readonly ojlbm writer = new ojlbm();

		public kybxk(rkqxa extensions) : base(extensions)
		{
		}

		public kybxk(rkqxa extensions, ArraySlice<byte> encoded) : base(extensions, encoded)
		{
		}

		public override string bctmp()
		{
			return MessageId;
		}

		protected override int wfrlc()
		{
			return this.ExtensionsLength;
		}

		protected override HandshakeType yagfi()
		{
			return HandshakeType.EncryptedExtensions;
		}

		protected override Tls13Result<HandshakeTransition> umvri(HandshakeState visitor)
		{
			return visitor.VisitEncryptedExtensions(this);
		}

		protected override ArraySlice<byte> Encode()
		{
			return writer.Write(this);
		}
	}
}
