using System;
using Rebex.Net;
using Rebex.Security.Cryptography;

namespace pririvia
{
	/// <summary>
	/// The ServerHello of TLS 1.0-1.2: version, random, session id, cipher suite, compression and the
	/// extensions, read from a received message or made for sending.
	/// </summary>
	internal class mzqld : yjfte
	{
		private readonly int protocolVersion;
		private readonly byte[] random;
		private readonly byte[] sessionId;
		private readonly int cipherSuite;

		/// <summary>
		/// Whether the server resumes the session the client offered; set once the session ids are compared.
		/// </summary>
		public bool? urggb;

		public override int ihbac
		{
			get
			{
				return 4 + 38 + this.sessionId.Length + (this.lmvvd == null ? 0 : 2 + this.lmvvd.Length);
			}
		}

		public int xejaf
		{
			get { return this.protocolVersion; }
		}

		public int zbmbq
		{
			get { return this.cipherSuite; }
		}

		public byte[] rpouo
		{
			get { return this.random; }
		}

		public byte[] vltjx
		{
			get { return this.sessionId; }
		}

		public override void soemo(byte[] p0, int p1)
		{
			base.soemo(p0, p1);
			p1 += 4;
			p0[p1] = (byte)(this.protocolVersion >> 8);
			p0[p1 + 1] = (byte)this.protocolVersion;
			this.random.CopyTo(p0, p1 + 2);
			p1 += 34;
			p0[p1] = (byte)this.sessionId.Length;
			this.sessionId.CopyTo(p0, p1 + 1);
			p1 += 1 + this.sessionId.Length;
			p0[p1] = (byte)(this.cipherSuite >> 8);
			p0[p1 + 1] = (byte)this.cipherSuite;
			p0[p1 + 2] = 0;
			p1 += 3;
			if (this.lmvvd != null)
			{
				p0[p1] = (byte)(this.lmvvd.Length >> 8);
				p0[p1 + 1] = (byte)this.lmvvd.Length;
				this.lmvvd.CopyTo(p0, p1 + 2);
			}
		}

		public mzqld(byte[] p0, int p1, int p2) : base(HandshakeType.ServerHello)
		{
			int end = p1 + p2;
			int pos = p1 + 4;
			if (end < pos + 38 || end < pos + 38 + p0[pos + 34] || p0[pos + 34] > 32)
				throw new TlsException(TlsAlertDescription.DecodeError, StringUtil.Format("Invalid {0} message.", "ServerHello"));
			this.protocolVersion = (p0[pos] << 8) + p0[pos + 1];
			this.random = new byte[32];
			Array.Copy(p0, pos + 2, this.random, 0, 32);
			pos += 34;
			this.sessionId = new byte[p0[pos]];
			Array.Copy(p0, pos + 1, this.sessionId, 0, this.sessionId.Length);
			pos += 1 + this.sessionId.Length;
			this.cipherSuite = (p0[pos] << 8) + p0[pos + 1];
			if (p0[pos + 2] != 0)
				throw new TlsException(TlsAlertDescription.IllegalParameter, "Unsupported compression method.");
			pos += 3;
			if (end >= pos + 2)
			{
				int length = (p0[pos] << 8) + p0[pos + 1];
				if (end != pos + 2 + length)
					throw new TlsException(TlsAlertDescription.DecodeError, StringUtil.Format("Invalid {0} message.", "ServerHello"));
				this.lmvvd = new byte[length];
				Array.Copy(p0, pos + 2, this.lmvvd, 0, length);
			}
		}

		/// <summary>
		/// Makes a ServerHello with a fresh random; a server that allows TLS 1.3 but speaks an older version
		/// marks the random's last eight bytes as RFC 8446 asks.
		/// </summary>
		public mzqld(TlsProtocol version, bool tls13Allowed, byte[] sessionId, TlsCipherSuiteId suite, byte[] extensions) : base(HandshakeType.ServerHello)
		{
			this.protocolVersion = (int)version;
			this.random = CryptoHelper.GetRandomBytes(32);
			if (tls13Allowed)
			{
				DowngradeMark.CopyTo(this.random, 24);
				this.random[31] = (byte)(version == TlsProtocol.TLS12 ? 1 : 0);
			}
			this.sessionId = sessionId ?? new byte[0];
			this.cipherSuite = (int)suite;
			this.lmvvd = extensions != null && extensions.Length > 0 ? extensions : null;
		}

		/// <summary>
		/// Whether the random holds the mark of a TLS 1.3 server that was pushed to an older version.
		/// </summary>
		public bool IsDowngradeMarked
		{
			get
			{
				for (int i = 0; i < 7; i++)
				{
					if (this.random[24 + i] != DowngradeMark[i])
						return false;
				}
				return this.random[31] <= 1;
			}
		}

		private static readonly byte[] DowngradeMark = { 0x44, 0x4F, 0x57, 0x4E, 0x47, 0x52, 0x44, 0 };
	}
}
