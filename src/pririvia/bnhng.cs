using nkpvi = Rebex.Net.HandshakeType;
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
		private readonly tzply<byte> random;

		[ommug]
		private readonly tzply<byte> sessionId;

		[ommug]
		private readonly tzply<ushort> cipherSuites;

		[ommug]
		private readonly tzply<byte> compressionMethods;

		[ommug]
		private readonly snefs<pwhdy> bindersLeftOut;

		/// <summary>
		/// Makes a ClientHello from its fields. With bindersLeftOut, the message is the truncated
		/// ClientHello that PSK binders are computed over: it ends before the binders of that
		/// pre_shared_key extension, and its header keeps the length of the whole message.
		/// </summary>
		public bnhng(TlsProtocolVersion version, tzply<byte> random, tzply<byte> sessionId, tzply<ushort> cipherSuites, tzply<byte> compressionMethods, rkqxa extensions, snefs<pwhdy> bindersLeftOut = default(snefs<pwhdy>))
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
		public bnhng(TlsProtocolVersion version, tzply<byte> random, tzply<byte> sessionId, tzply<ushort> cipherSuites, tzply<byte> compressionMethods, rkqxa extensions, tzply<byte> encoded)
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
		public tzply<byte> jbjal
		{
			get { return this.random; }
		}

		/// <summary>
		/// legacy_session_id.
		/// </summary>
		public tzply<byte> otemy
		{
			get { return this.sessionId; }
		}

		/// <summary>
		/// The offered cipher suites.
		/// </summary>
		public tzply<ushort> vknbe
		{
			get { return this.cipherSuites; }
		}

		/// <summary>
		/// legacy_compression_methods.
		/// </summary>
		public tzply<byte> ewwbk
		{
			get { return this.compressionMethods; }
		}

		/// <summary>
		/// The pre_shared_key extension whose binders the encoding leaves out, if any.
		/// </summary>
		public snefs<pwhdy> iglvy
		{
			get { return this.bindersLeftOut; }
		}

		public override string bctmp()
		{
			return MessageId;
		}

		protected override int wfrlc()
		{
			return 2 + this.random.igxxi + 1 + this.sessionId.igxxi + 2 + 2 * this.cipherSuites.igxxi + 1 + this.compressionMethods.igxxi + this.ExtensionsLength;
		}

		protected override nkpvi yagfi()
		{
			return nkpvi.ClientHello;
		}

		protected override flzud<HandshakeTransition> umvri(HandshakeState visitor)
		{
			return visitor.VisitClientHello(this);
		}

		protected override tzply<byte> Encode()
		{
			return writer.Write(this);
		}
	}
}
