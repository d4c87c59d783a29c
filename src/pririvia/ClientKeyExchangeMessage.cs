using System;
using Rebex.Net;

namespace pririvia
{
	/// <summary>
	/// The ClientKeyExchange of TLS 1.0-1.2: the client's ECDH point (one-byte length), or its DH value or
	/// RSA-encrypted premaster secret (two-byte length).
	/// </summary>
	internal class ClientKeyExchangeMessage : yjfte
	{
		private readonly byte[] exchangeKeys;
		private readonly int lengthBytes;

		public override int ihbac
		{
			get { return 4 + this.lengthBytes + this.exchangeKeys.Length; }
		}

		public byte[] ExchangeKeys
		{
			get { return this.exchangeKeys; }
		}

		public override void soemo(byte[] p0, int p1)
		{
			base.soemo(p0, p1);
			if (this.lengthBytes == 2)
				p0[p1 + 4] = (byte)(this.exchangeKeys.Length >> 8);
			p0[p1 + 3 + this.lengthBytes] = (byte)this.exchangeKeys.Length;
			this.exchangeKeys.CopyTo(p0, p1 + 4 + this.lengthBytes);
		}

		public ClientKeyExchangeMessage(byte[] exchangeKeys, bool ecdh) : base(HandshakeType.ClientKeyExchange)
		{
			this.exchangeKeys = exchangeKeys;
			this.lengthBytes = ecdh ? 1 : 2;
		}

		public ClientKeyExchangeMessage(byte[] p0, int p1, int p2, bool ecdh) : base(HandshakeType.ClientKeyExchange)
		{
			this.lengthBytes = ecdh ? 1 : 2;
			int pos = p1 + 4;
			this.exchangeKeys = ServerKeyExchangeMessage.ReadVector(p0, ref pos, p1 + p2, this.lengthBytes);
			if (pos != p1 + p2)
				throw new TlsException(TlsAlertDescription.DecodeError, StringUtil.Format("Invalid {0} message.", "ClientKeyExchange"));
		}
	}
}
