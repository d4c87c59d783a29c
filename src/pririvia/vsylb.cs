using nkpvi = Rebex.Net.HandshakeType;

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

		private readonly nkpvi type;

		private readonly int length;

		public vsylb(nkpvi type, int length)
		{
			this.type = type;
			this.length = length;
		}

		/// <summary>
		/// The message type.
		/// </summary>
		public nkpvi ooixu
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
