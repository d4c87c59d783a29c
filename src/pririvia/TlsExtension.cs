using TlsUtils = Rebex.Net.Tls13.TlsUtils;
using HandshakeType = Rebex.Net.HandshakeType;
using KeyShareClientHelloExtension = HttpLib.KeyShareClientHelloExtension;
using KeyShareClientHelloRetryRequestExtension = HttpLib.KeyShareClientHelloRetryRequestExtension;
using KeyShareServerHelloExtension = HttpLib.KeyShareServerHelloExtension;
using NamedGroupListClientHelloExtension = HttpLib.NamedGroupListClientHelloExtension;
#if !REBEX_PUBLIC
using System;
using System.Text;

using Rebex.Net.Tls13;

namespace pririvia
{
	/// <summary>
	/// Represents an extension with arbitrary data for all Tls13.x handshake messages.
	/// </summary>
	internal abstract class TlsExtension : IEquatable<TlsExtension>
	{
		public const string InvalidDataFormat = "{0}Invalid raw data for the '{1}' extension.{2}";
		public const UInt16 HeaderLength = 4; // sizeof(IExtension)

		private ushort? length;

		[ommug]
		private ArraySlice<byte> data;

		[ommug]
		private ExtensionType extensionType; // Encoding extension type.
		
		[ommug]
		private HandshakeType role; // Role (Client/Server) which sent this message.

		#region Abstract

		/// <summary>
		/// Computes the length of the serialized derived class object.
		/// </summary>
		/// <returns></returns>
		protected abstract ushort ComputeLength();

		/// <summary>
		/// Serializes the derived class object.
		/// </summary>
		/// <param name="stream"></param>
		protected abstract void EncodeContent(PacketStream stream);

		#endregion Abstract

		#region Constructors

		/// <summary>
		/// Initializes a new instance of <see cref="TlsExtension"/> class.
		/// </summary>
		/// <param name="type"></param>
		/// <param name="senderRole"></param>
		protected TlsExtension(ExtensionType type, HandshakeType senderRole)
		{
			extensionType = type;
			role = senderRole;
		}

		/// <summary>
		/// Initializes a new instance of <see cref="TlsExtension"/> class.
		/// </summary>
		/// <param name="type"></param>
		/// <param name="rawData"></param>
		/// <param name="senderRole"></param>
		protected TlsExtension(ExtensionType type, ArraySlice<byte> rawData, HandshakeType senderRole)
		{
			extensionType = type;
			data = rawData;
			role = senderRole;
			length = (ushort)(2 + rawData.Count);
		}

		/// <summary>
		/// Initializes a new instance of <see cref="TlsExtension"/> class.
		/// </summary>
		/// <param name="type"></param>
		/// <param name="senderRole"></param>
		/// <param name="contentLength"></param>
		protected TlsExtension(ExtensionType type, HandshakeType senderRole, ushort contentLength)
			: this(type, contentLength)
		{
			role = senderRole;
		}

		/// <summary>
		/// Initializes a new instance of <see cref="TlsExtension"/> class.
		/// </summary>
		/// <param name="type"></param>
		/// <param name="contentLength"></param>
		protected TlsExtension(ExtensionType type, ushort contentLength)
		{
			extensionType = type;
			length = (ushort)(HeaderLength + contentLength);
			role = HandshakeType.HelloRequest; // Means that it is not dependent with it.
		}

		#endregion Constructors

		/// <summary>
		/// Gets a type identifier of the ITlsExtension.
		/// </summary>
		public ExtensionType ExtensionType => extensionType;

		/// <summary>
		/// Returns a value indicating whether an extension is a pre-shared key.
		/// </summary>
		public bool IsPreSharedKey => TlsUtils.IsPreSharedKey(extensionType);

		/// <summary>
		/// Gets an actual data of the extension.
		/// </summary>
		/// <returns></returns>
		public ArraySlice<byte> Data => data;

		/// <summary>
		/// Returns a value that <see cref="TlsExtension"/> has been sent to the counterpart.
		/// </summary>
		public virtual bool IsSent => true;

		/// <summary>
		/// How many bytes? (header(2+2) + data)
		/// </summary>
		/// <returns></returns>
		public ushort GetLength()
		{
			var size = length = length ?? ComputeTotalLength(); // lazy loading
			return size ?? 0;
		}

		/// <summary>
		/// Gets the calling site role of the extension.
		/// </summary>
		public HandshakeType Role => role;

		/// <summary>
		/// Serialize the derived class object.
		/// </summary>
		/// <param name="packetStream">Buffer stream that stores serialized content.</param>
		/// <exception cref="ArgumentNullException"><paramref name="packetStream"/> is null.</exception>
		public void Encode(PacketStream packetStream)
		{
			// Field check.
			if (packetStream == null)
			{
				throw new ArgumentNullException("packetStream");
			}

			// Soft failing not the sent extension.
			if (!IsSent)
			{
				return;
			}
			EncodeHeader(packetStream);
			EncodeBody(packetStream);
		}

		/// <summary>
		/// Serialize the generic extension object.
		/// </summary>
		/// <param name="stream">Buffer stream that stores serialized content.</param>
		public void EncodeHeader(PacketStream stream)
		{
			stream.WriteUInt16((ushort)extensionType);
		}

		public TlsExtension ToDecoded()
		{
			if (!data.IsEmpty || !IsSent)
			{
				return this;
			}

			using (var stream = lcclm.frcfx.jdilj())
			{
				EncodeBody(stream);
				return Create(extensionType, stream.bsiil(), role);
			}
		}

		/// <summary>
		/// Indicates whether this instance and a specified object are equal.
		/// </summary>
		/// <param name="other">Another object to compare to.</param>
		/// <returns>true if <paramref name="other"/> and this instance represent the same value; otherwise, false.</returns>
		public bool Equals(TlsExtension other)
		{
			return ExtensionType == other.ExtensionType && data.Equals(other.data);
		}

		public TExtension As<TExtension>() where TExtension : TlsExtension
		{
			return this as TExtension;
		}

		/// <summary>
		/// Determines whether the specified object is equal to the current object.
		/// </summary>
		/// <param name="obj">The object to compare with the current object.</param>
		/// <returns>true if the specified object  is equal to the current object; otherwise, false.</returns>
		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			var extension = obj as TlsExtension;
			return extension != null && Equals(extension);
		}

		/// <summary>
		/// Returns the hash code for this instance.
		/// </summary>
		/// <returns>
		/// A 32-bit signed integer that is the hash code for this instance.
		/// </returns>
		public override int GetHashCode()
		{
			unchecked
			{
				var hash = data.GetHashCode();
				hash = (hash * 397) ^ (ushort)ExtensionType;
				return hash;
			}
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return StringUtil.Format("{0}: data=byte[{1}]", TlsUtils.ToString(ExtensionType), Data.Count);
		}

		protected virtual ushort? ComputeTotalLength()
		{
			return (ushort)(4 /* ExtensionHeaderLength */ + ComputeLength());
		}

		protected void ThrowInvalidData(string prefix = null, string suffix = null)
		{
			prefix = prefix ?? string.Empty;
			suffix = suffix ?? string.Empty;
			throw new Tls13SyntaxException(StringUtil.Format(InvalidDataFormat, prefix, TlsUtils.ToString(ExtensionType), suffix));
		}

		private void EncodeBody(PacketStream stream)
		{
			if (!data.IsEmpty)
			{
				ayice.pggai(stream, data);
				return;
			}
			if (!length.HasValue)
			{
				length = ComputeTotalLength();
			}
			EncodeContent(stream);
		}

		/// <summary>
		/// Recognise a type of the extension and converts
		/// a byte array to an extension object.
		/// </summary>
		/// <param name="type">A type identifier</param>
		/// <param name="rawData">data holder</param>
		/// <param name="senderRole"></param>
		/// <returns>Instance of TlsExtension object.</returns>
		public static TlsExtension Create(ExtensionType type, ArraySlice<byte> rawData, HandshakeType senderRole)
		{
			switch (type)
			{
				case ExtensionType.ttuvh:
					return new ApplicationLayerProtocolNegotiationExtension(rawData, senderRole);
				case ExtensionType.pljqn:
					return new CertificateAuthoritiesExtension(rawData, senderRole);
				case ExtensionType.tqzzd:
					return new EarlyDataIndicationExtension(rawData, senderRole);
				case ExtensionType.naneb:
					return new EarlyDataSizeExtension(rawData, senderRole);
				case ExtensionType.ifyos:
					return senderRole == HandshakeType.ClientHello
						? (TlsExtension)new KeyShareClientHelloExtension(rawData, senderRole)
						: (rawData.Count <= 4
							? new KeyShareClientHelloRetryRequestExtension(rawData, senderRole)
							: (TlsExtension)new KeyShareServerHelloExtension(rawData, senderRole));
				case ExtensionType.wratu:
					return new NamedGroupListClientHelloExtension(rawData, senderRole);
				case ExtensionType.bdmnd:
					return new pwhdy(rawData, senderRole);
				case ExtensionType.pkvjh:
					return new wcxmr(rawData, senderRole);
				case ExtensionType.bxyrf:
					return new cawsf(rawData, senderRole);
				case ExtensionType.nvxap:
					return new jtygs(type, rawData, senderRole);
				case ExtensionType.jnhcz:
					return new yxgxg(rawData, senderRole);
				case ExtensionType.bgixh:
					return new xwuwx(rawData, senderRole);
				case ExtensionType.dwhji:
					return new jtygs(type, rawData, senderRole);
				case ExtensionType.vdqmh:
					return new uurjq(rawData, senderRole);
				case ExtensionType.szfsf:
					return new wcjoh(rawData, senderRole);
				default:
					return new gaqiz(type, rawData, senderRole);
			}
		}
	}
}
#endif
