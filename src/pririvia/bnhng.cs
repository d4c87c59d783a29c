using HandshakeType = Rebex.Net.HandshakeType;
using System;

namespace pririvia
{
	/// <summary>
	/// The ClientHello message (RFC 8446, 4.1.2).
	/// </summary>
	internal class bnhng : ExtensionsHandshakeMessage
	{
		public const string MessageId = "ClientHello";

		private static readonly xssfv writer = new xssfv();

		private readonly TlsProtocolVersion legacyVersion;

		[ommug]
		private readonly ArraySlice<byte> random;

		[ommug]
		private readonly ArraySlice<byte> sessionId;

		[ommug]
		private readonly ArraySlice<ushort> cipherSuites;

		[ommug]
		private readonly ArraySlice<byte> compressionMethods;

		[ommug]
		private readonly Optional<pwhdy> bindersLeftOut;

		/// <summary>
		/// Makes a ClientHello from its fields. With bindersLeftOut, the message is the truncated
		/// ClientHello that PSK binders are computed over: it ends before the binders of that
		/// pre_shared_key extension, and its header keeps the length of the whole message.
		/// </summary>
		public bnhng(TlsProtocolVersion version, ArraySlice<byte> random, ArraySlice<byte> sessionId, ArraySlice<ushort> cipherSuites, ArraySlice<byte> compressionMethods, rkqxa extensions, Optional<pwhdy> bindersLeftOut = default(Optional<pwhdy>))
			: base(extensions)
		{
			this.legacyVersion = version;
			this.random = random;
			this.sessionId = sessionId;
			this.cipherSuites = cipherSuites;
			this.compressionMethods = compressionMethods;
			this.bindersLeftOut = bindersLeftOut;
		}

		/// <summary>
		/// Makes a ClientHello that was received as the given bytes.
		/// </summary>
		public bnhng(TlsProtocolVersion version, ArraySlice<byte> random, ArraySlice<byte> sessionId, ArraySlice<ushort> cipherSuites, ArraySlice<byte> compressionMethods, rkqxa extensions, ArraySlice<byte> encoded)
			: base(extensions, encoded)
		{
			this.legacyVersion = version;
			this.random = random;
			this.sessionId = sessionId;
			this.cipherSuites = cipherSuites;
			this.compressionMethods = compressionMethods;
		}

		/// <summary>
		/// legacy_version.
		/// </summary>
		public TlsProtocolVersion palwr
		{
			get { return this.legacyVersion; }
		}

		/// <summary>
		/// The 32 random bytes.
		/// </summary>
		public ArraySlice<byte> jbjal
		{
			get { return this.random; }
		}

		/// <summary>
		/// legacy_session_id.
		/// </summary>
		public ArraySlice<byte> otemy
		{
			get { return this.sessionId; }
		}

		/// <summary>
		/// The offered cipher suites.
		/// </summary>
		public ArraySlice<ushort> vknbe
		{
			get { return this.cipherSuites; }
		}

		/// <summary>
		/// legacy_compression_methods.
		/// </summary>
		public ArraySlice<byte> ewwbk
		{
			get { return this.compressionMethods; }
		}

		/// <summary>
		/// The pre_shared_key extension whose binders the encoding leaves out, if any.
		/// </summary>
		public Optional<pwhdy> iglvy
		{
			get { return this.bindersLeftOut; }
		}

		public override string bctmp()
		{
			return MessageId;
		}

		protected override int wfrlc()
		{
			return 2 + this.random.Count + 1 + this.sessionId.Count + 2 + 2 * this.cipherSuites.Count + 1 + this.compressionMethods.Count + this.ExtensionsLength;
		}

		protected override HandshakeType yagfi()
		{
			return HandshakeType.ClientHello;
		}

		protected override Tls13Result<HandshakeTransition> umvri(HandshakeState visitor)
		{
			return visitor.VisitClientHello(this);
		}

		protected override ArraySlice<byte> Encode()
		{
			return writer.Write(this);
		}
	}
}
