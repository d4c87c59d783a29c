namespace pririvia
{
	internal abstract class yjfte : HandshakeMessage
	{
		private readonly Rebex.Net.HandshakeType handshakeType;

		/// <summary>
		/// The hello message's extensions as sent, without the two-byte length of the block; null when it has none.
		/// </summary>
		protected byte[] lmvvd;

		protected yjfte(Rebex.Net.HandshakeType handshakeType) : base(ContentType.Handshake)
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

		/// <summary>
		/// Finds the extension of the given type in <see cref="lmvvd"/>: its data, with its two-byte length in front
		/// when <paramref name="withLength"/> is set; an empty range when the message doesn't hold it.
		/// </summary>
		public ArraySlice<byte> ntqbb(kbdjy type, bool withLength)
		{
			byte[] data = this.lmvvd;
			int i = 0;
			while (data != null && i + 4 <= data.Length)
			{
				int length = (data[i + 2] << 8) + data[i + 3];
				if (i + 4 + length > data.Length)
					throw new Rebex.Net.TlsException(TlsAlertDescription.DecodeError, "Invalid extension data.");
				if ((data[i] << 8) + data[i + 1] == (int)type)
					return withLength ? new ArraySlice<byte>(data, i + 2, length + 2) : new ArraySlice<byte>(data, i + 4, length);
				i += 4 + length;
			}
			return ArraySlice<byte>.Empty;
		}

		public override void Write(byte[] data, int offset)
		{
			this.soemo(data, offset);
		}
	}
}
