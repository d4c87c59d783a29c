using HandshakeType = Rebex.Net.HandshakeType;
using System;

namespace pririvia
{
	/// <summary>
	/// The ServerHello message (RFC 8446, 4.1.3), which is a HelloRetryRequest when its random is
	/// the special value of 4.1.3.
	/// </summary>
	internal class dqnuj : ExtensionsHandshakeMessage
	{
		public const string MessageId = "ServerHello";

		private readonly TlsProtocolVersion legacyVersion;

		[ommug]
		private readonly ArraySlice<byte> random;

		[ommug]
		private readonly ArraySlice<byte> sessionId;

		private readonly ushort cipherSuite;

		private readonly byte compressionMethod;

		public dqnuj(TlsProtocolVersion version, ArraySlice<byte> random, ArraySlice<byte> sessionId, ushort cipherSuite, byte compressionMethod, rkqxa extensions)
			: base(extensions)
		{
			this.legacyVersion = version;
			this.random = random;
			this.sessionId = sessionId;
			this.cipherSuite = cipherSuite;
			this.compressionMethod = compressionMethod;
		}

		public dqnuj(TlsProtocolVersion version, ArraySlice<byte> random, ArraySlice<byte> sessionId, ushort cipherSuite, byte compressionMethod, rkqxa extensions, ArraySlice<byte> encoded)
			: base(extensions, encoded)
		{
			this.legacyVersion = version;
			this.random = random;
			this.sessionId = sessionId;
			this.cipherSuite = cipherSuite;
			this.compressionMethod = compressionMethod;
		}

		/// <summary>
		/// legacy_version.
		/// </summary>
		public TlsProtocolVersion LegacyVersion
		{
			get { return this.legacyVersion; }
		}

		/// <summary>
		/// The 32 random bytes.
		/// </summary>
		public ArraySlice<byte> Random
		{
			get { return this.random; }
		}

		/// <summary>
		/// legacy_session_id_echo.
		/// </summary>
		public ArraySlice<byte> SessionId
		{
			get { return this.sessionId; }
		}

		/// <summary>
		/// The chosen cipher suite.
		/// </summary>
		public ushort CipherSuite
		{
			get { return this.cipherSuite; }
		}

		/// <summary>
		/// legacy_compression_method.
		/// </summary>
		public byte CompressionMethod
		{
			get { return this.compressionMethod; }
		}

		/// <summary>
		/// Whether this is a HelloRetryRequest.
		/// </summary>
		public bool IsHelloRetryRequest
		{
			get { return this.random.Count == mhqsw.ofxmg.Length && this.random.ToArray().AsSpan().SequenceEqual(mhqsw.ofxmg); }
		}

		public override string bctmp()
		{
			return this.IsHelloRetryRequest ? mhqsw.pvjvi : MessageId;
		}

		public override Optional<VoidResult> ipiqy()
		{
			return VoidResult.tayck;
		}

		protected override int wfrlc()
		{
			return 2 + this.random.Count + 1 + this.sessionId.Count + 2 + 1 + this.ExtensionsLength;
		}

		protected override HandshakeType yagfi()
		{
			return HandshakeType.ServerHello;
		}

		protected override Tls13Result<HandshakeTransition> umvri(HandshakeState visitor)
		{
			return visitor.VisitServerHello(this);
		}

		protected override ArraySlice<byte> Encode()
		{
			return writer.Write(this);
		}

		private static readonly Writer writer = new Writer();

		private sealed class Writer : rzeio<dqnuj>
		{
			protected override void pqyon(PacketStream stream, dqnuj value)
			{
				stream.WriteUInt16((ushort)value.legacyVersion);
				ayice.pggai(stream, value.random);
				stream.zzlll((byte)value.sessionId.Count);
				ayice.pggai(stream, value.sessionId);
				stream.WriteUInt16(value.cipherSuite);
				stream.zzlll(value.compressionMethod);
				xgsnu(stream, value);
			}
		}
	}
}
