using System;
using Rebex.Net;

namespace pririvia
{
	/// <summary>
	/// The ServerKeyExchange of TLS 1.0-1.2: the ephemeral ECDH (named curve and point) or DH (p, g, Ys)
	/// parameters, then the signature over the randoms and those parameters, with its scheme in TLS 1.2.
	/// </summary>
	internal class ServerKeyExchangeMessage : yjfte
	{
		private readonly byte[] parameters;
		private readonly int signatureScheme;
		private readonly byte[] signature;

		public override int ihbac
		{
			get { return 4 + this.parameters.Length + (this.signatureScheme < 0 ? 2 : 4) + this.signature.Length; }
		}

		/// <summary>
		/// The parameters as sent; the signature covers them.
		/// </summary>
		public byte[] Parameters
		{
			get { return this.parameters; }
		}

		public NamedCurve Curve { get; private set; }

		/// <summary>
		/// The server's ephemeral public key: the ECDH point or the DH value Ys.
		/// </summary>
		public byte[] PublicKey { get; private set; }

		public byte[] Prime { get; private set; }

		public byte[] Generator { get; private set; }

		/// <summary>
		/// The TLS 1.2 SignatureAndHashAlgorithm, or -1 before TLS 1.2.
		/// </summary>
		public int SignatureScheme
		{
			get { return this.signatureScheme; }
		}

		public byte[] Signature
		{
			get { return this.signature; }
		}

		public override void soemo(byte[] p0, int p1)
		{
			base.soemo(p0, p1);
			p1 += 4;
			this.parameters.CopyTo(p0, p1);
			p1 += this.parameters.Length;
			if (this.signatureScheme >= 0)
			{
				p0[p1] = (byte)(this.signatureScheme >> 8);
				p0[p1 + 1] = (byte)this.signatureScheme;
				p1 += 2;
			}
			p0[p1] = (byte)(this.signature.Length >> 8);
			p0[p1 + 1] = (byte)this.signature.Length;
			this.signature.CopyTo(p0, p1 + 2);
		}

		public ServerKeyExchangeMessage(byte[] parameters, int signatureScheme, byte[] signature) : base(HandshakeType.ServerKeyExchange)
		{
			this.parameters = parameters;
			this.signatureScheme = signatureScheme;
			this.signature = signature;
		}

		public ServerKeyExchangeMessage(byte[] p0, int p1, int p2, bool ecdh, TlsProtocol protocol) : base(HandshakeType.ServerKeyExchange)
		{
			int end = p1 + p2;
			int pos = p1 + 4;
			if (ecdh)
			{
				if (end < pos + 4 || p0[pos] != 3)
					throw Invalid();
				this.Curve = (NamedCurve)((p0[pos + 1] << 8) + p0[pos + 2]);
				pos += 3;
				this.PublicKey = ReadVector(p0, ref pos, end, 1);
			}
			else
			{
				this.Prime = ReadVector(p0, ref pos, end, 2);
				this.Generator = ReadVector(p0, ref pos, end, 2);
				this.PublicKey = ReadVector(p0, ref pos, end, 2);
			}
			this.parameters = new byte[pos - p1 - 4];
			Array.Copy(p0, p1 + 4, this.parameters, 0, this.parameters.Length);
			this.signatureScheme = -1;
			if (protocol >= TlsProtocol.TLS12)
			{
				if (end < pos + 2)
					throw Invalid();
				this.signatureScheme = (p0[pos] << 8) + p0[pos + 1];
				pos += 2;
			}
			this.signature = ReadVector(p0, ref pos, end, 2);
			if (pos != end)
				throw Invalid();
		}

		/// <summary>
		/// Reads a vector with a length of the given byte count in front, as TLS writes them.
		/// </summary>
		public static byte[] ReadVector(byte[] data, ref int pos, int end, int lengthBytes)
		{
			if (end < pos + lengthBytes)
				throw Invalid();
			int length = lengthBytes == 1 ? data[pos] : (data[pos] << 8) + data[pos + 1];
			pos += lengthBytes;
			if (end < pos + length)
				throw Invalid();
			byte[] result = new byte[length];
			Array.Copy(data, pos, result, 0, length);
			pos += length;
			return result;
		}

		private static TlsException Invalid()
		{
			return new TlsException(TlsAlertDescription.DecodeError, StringUtil.Format("Invalid {0} message.", "handshake"));
		}
	}
}
