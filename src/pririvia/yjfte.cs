namespace pririvia
{
	internal abstract class yjfte : HandshakeMessage
	{
		private readonly Rebex.Net.HandshakeType handshakeType;

		protected yjfte(Rebex.Net.HandshakeType handshakeType) : base(nxyxe.Handshake)
		{
			this.handshakeType = handshakeType;
		}

		public Rebex.Net.HandshakeType qxqpo
		{
			get
			{
				return this.handshakeType;
			}
		}

		public abstract int ihbac { get; }

		public override int Length
		{
			get
			{
				return this.ihbac;
			}
		}

		public virtual void soemo(byte[] buffer, int offset)
		{
			int bodyLength = this.ihbac - 4;
			buffer[offset] = (byte)this.handshakeType;
			buffer[offset + 1] = (byte)(bodyLength >> 16);
			buffer[offset + 2] = (byte)(bodyLength >> 8);
			buffer[offset + 3] = (byte)bodyLength;
		}

		public override void Write(byte[] data, int offset)
		{
			this.soemo(data, offset);
		}
	}
}
