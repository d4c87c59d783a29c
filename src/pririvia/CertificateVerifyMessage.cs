using System;
using Rebex.Net;

namespace pririvia
{
	/// <summary>
	/// The CertificateVerify of TLS 1.0-1.2: the client's signature over the handshake messages so far,
	/// with its scheme in front in TLS 1.2.
	/// </summary>
	internal class CertificateVerifyMessage : yjfte
	{
		public override int ihbac
		{
			get { return 4 + (this.SignatureScheme < 0 ? 2 : 4) + this.Signature.Length; }
		}

		/// <summary>
		/// The TLS 1.2 SignatureAndHashAlgorithm, or -1 before TLS 1.2.
		/// </summary>
		public int SignatureScheme { get; private set; }

		public byte[] Signature { get; private set; }

		public override void soemo(byte[] p0, int p1)
		{
			base.soemo(p0, p1);
			p1 += 4;
			if (this.SignatureScheme >= 0)
			{
				p0[p1] = (byte)(this.SignatureScheme >> 8);
				p0[p1 + 1] = (byte)this.SignatureScheme;
				p1 += 2;
			}
			p0[p1] = (byte)(this.Signature.Length >> 8);
			p0[p1 + 1] = (byte)this.Signature.Length;
			this.Signature.CopyTo(p0, p1 + 2);
		}

		public CertificateVerifyMessage(int signatureScheme, byte[] signature) : base(HandshakeType.CertificateVerify)
		{
			this.SignatureScheme = signatureScheme;
			this.Signature = signature;
		}

		public CertificateVerifyMessage(byte[] p0, int p1, int p2, TlsProtocol protocol) : base(HandshakeType.CertificateVerify)
		{
			int pos = p1 + 4;
			this.SignatureScheme = -1;
			if (protocol >= TlsProtocol.TLS12)
			{
				if (p1 + p2 < pos + 2)
					throw new TlsException(TlsAlertDescription.DecodeError, StringUtil.Format("Invalid {0} message.", "CertificateVerify"));
				this.SignatureScheme = (p0[pos] << 8) + p0[pos + 1];
				pos += 2;
			}
			this.Signature = ServerKeyExchangeMessage.ReadVector(p0, ref pos, p1 + p2, 2);
		}
	}
}
