using HandshakeType = Rebex.Net.HandshakeType;

namespace pririvia
{
	/// <summary>
	/// The header of a handshake message: its type and the length of its body.
	/// </summary>
	internal struct vsylb
	{
		/// <summary>
		/// The length of the header on the wire: a type byte and a 24-bit length.
		/// </summary>
		public const int HeaderLength = 4;

		private readonly HandshakeType type;

		private readonly int length;

		public vsylb(HandshakeType type, int length)
		{
			this.type = type;
			this.length = length;
		}

		/// <summary>
		/// The message type.
		/// </summary>
		public HandshakeType ooixu
		{
			get { return this.type; }
		}

		/// <summary>
		/// The length of the body.
		/// </summary>
		public int Length
		{
			get { return this.length; }
		}
	}
}
