using HandshakeType = Rebex.Net.HandshakeType;
#if !REBEX_PUBLIC
using System;
using System.Linq;
using System.Text;

using Rebex;
using Rebex.Net.Tls13;

namespace pririvia
{
	/// <summary>
	/// AppLayerProtocolNegotiation extension.
	/// </summary>
	internal class ApplicationLayerProtocolNegotiationExtension : TlsExtension, IEquatable<ApplicationLayerProtocolNegotiationExtension>
	{
		[ommug]
		private OneOrMany<string> protocols;

		[ommug]
		private bool isRequest;

		[ommug]
		private bool hasSelectedProtocol;

		// Resources.
		private OneOrMany<ArraySlice<byte>> encodedProtocols;
		private int protocolListLength;
		private ushort totalLength;

		// Constants.
		private const int ListHeaderLength = 2;

		private const int MaxListLength = 65535;
		private const int MinNameLength = 1;
		private const int MaxNameLength = 0xff;

		private const string InvalidNameLengthMessage =
			"AppLayerProtocolNegotiation extension - invalid length of the utf8 encoded protocol name.";

		private const string SingleSelectedProtocolMessage =
			"AppLayerProtocolNegotiation extension - only one selected application protocol is allowed.";

		/// <summary>
		/// Creates a new AppLayerProtocolNegotiation extension.
		/// </summary>
		public ApplicationLayerProtocolNegotiationExtension(OneOrMany<string> appProtocolNames, HandshakeType role)
			: base(ExtensionType.ttuvh, role)
		{
			if (appProtocolNames.IsEmpty)
			{
				throw new ArgumentException(@"appProtocolNames");
			}

			protocols = appProtocolNames;
			isRequest = role == HandshakeType.ClientHello;
			hasSelectedProtocol = !isRequest;
		}

		/// <summary>
		/// Creates a new AppLayerProtocolNegotiation extension.
		/// </summary>
		public ApplicationLayerProtocolNegotiationExtension(ArraySlice<byte> data, HandshakeType role)
			: base(ExtensionType.ttuvh, data, role)
		{
			Decode();
		}

		/// <summary>
		/// Gets <see cref="T:Rebex.Net.ApplicationProtocol"/> list.
		/// </summary>
		public OneOrMany<string> Protocols
		{
			get { return protocols; }
		}

		/// <summary>
		/// Returns whether the extension is requesting the protocol.
		/// </summary>
		public bool IsRequest
		{
			get { return isRequest; }
		}

		/// <summary>
		/// Gets whether <see cref="SelectedProtocol"/> has been set.
		/// </summary>
		public bool HasSelectedProtocol
		{
			get { return hasSelectedProtocol; }
		}

		/// <summary>
		/// Returns negotiated application protocol.
		/// </summary>
		public string SelectedProtocol
		{
			get { return protocols.Single; }
		}

		private void Decode()
		{
			if (Role == HandshakeType.ClientHello)
			{
				DecodeClientRequest();
			}
			else
			{
				DecodeServerResponse();
			}
		}

		/// <summary>
		/// Indicates whether this instance and a specified object are equal.
		/// </summary>
		/// <returns>
		/// true if <paramref name="other"/> and this instance represent the same value; otherwise, false.
		/// </returns>
		/// <param name="other">
		/// Another object to compare to.
		/// </param>
		public bool Equals(ApplicationLayerProtocolNegotiationExtension other)
		{
			return isRequest == other.isRequest && hasSelectedProtocol == other.hasSelectedProtocol && protocols.Equals(other.protocols);
		}

		/// <summary>
		/// Determines whether the specified object is equal to the current object.
		/// </summary>
		/// <returns>
		/// true if the specified object  is equal to the current object; otherwise, false.
		/// </returns>
		/// <param name="other">The object to compare with the current object. </param>
		public override bool Equals(object other)
		{
			if (other == null)
			{
				return false;
			}

			return other is ApplicationLayerProtocolNegotiationExtension && Equals((ApplicationLayerProtocolNegotiationExtension)other);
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
				var hash = FormatProtocols().GetHashCode();
				hash = (hash * 397) ^ isRequest.GetHashCode();
				hash = (hash * 397) ^ hasSelectedProtocol.GetHashCode();
				return hash;
			}
		}

		protected override ushort ComputeLength()
		{
			protocolListLength = 0;
			if (protocols.IsMany)
			{
				var encoded = new ArraySlice<byte>[protocols.Count];
				for (var i = 0; i < protocols.Count; i++)
				{
					var name = protocols[i];
					encoded[i] = EncodeProtocolName(name);
				}

				encodedProtocols = encoded;
			}
			else
			{
				encodedProtocols = new OneOrMany<ArraySlice<byte>>((ArraySlice<byte>)EncodeProtocolName(protocols.Single));
			}

			totalLength = (ushort)(protocolListLength + ListHeaderLength); // total lengthu + header
			CheckListLength(totalLength);
			return totalLength;
		}

		private byte[] EncodeProtocolName(string name)
		{
			var bytes = EncodeUtf8(name);
			CheckNameLength(bytes.Length);
			protocolListLength += bytes.Length + 1; // lengthu + bytes
			return bytes;
		}

		protected override void EncodeContent(PacketStream stream)
		{
			stream.WriteUInt16(totalLength);
			stream.WriteUInt16((ushort)protocolListLength);
			using (var enumerator = encodedProtocols.fbfeh())
			{
				while (enumerator.MoveNext())
				{
					var name = enumerator.Current;
					stream.zzlll((byte)name.Count);
					ayice.pggai(stream, name);
				}
			}
		}

		/// <summary>
		/// Retrieves string representation.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			var list = FormatProtocols();
			return HasSelectedProtocol ? StringUtil.Format("SelectedProtocol: {0}", SelectedProtocol) : StringUtil.Format("Protocols: {0}", list);
		}

		private void DecodeServerResponse()
		{
			using (var reader = lcclm.cdvvz.eavur(Data))
			{
				var extensionLength = reader.ReadUInt16();
				CheckListLength(extensionLength);
				var listLength = reader.ReadUInt16();
				var names = ReadProtocolNames(reader, listLength);
				if (names.Count != 1)
				{
					throw new Tls13SemanticException(SingleSelectedProtocolMessage);
				}

				protocols = names.lnkrp();
				isRequest = false;
				hasSelectedProtocol = true;
				if (!gmdog.wsobb(reader))
				{
					ThrowInvalidData();
				}
			}
		}

		private static string DecodeUtf8(byte[] bytes)
		{
			return EncodingTools.UTF8.GetString(bytes);
		}

		private void DecodeClientRequest()
		{
			using (var reader = lcclm.cdvvz.eavur(Data))
			{
				var extensionLength = reader.ReadUInt16();
				CheckListLength(extensionLength);
				var listLength = reader.ReadUInt16();
				protocols = ReadProtocolNames(reader, listLength).Clone();
				isRequest = true;
				hasSelectedProtocol = false;
				if (!gmdog.wsobb(reader))
				{
					ThrowInvalidData();
				}
			}
		}

		/// <remarks>allocation minimization</remarks>
		private static ArraySlice<string> ReadProtocolNames(BigEndianDataReader reader, int length)
		{
			return gmdog.mdnbo(reader, protocolNameReader, length);
		}
		[ommug]
		private static readonly Func<BigEndianDataReader, string> protocolNameReader = reader =>
		{
			var length = reader.chgzi();
			CheckNameLength(length);
			return DecodeUtf8(reader.hczkv(length));
		};

		private string FormatProtocols()
		{
			var text = HasSelectedProtocol ? SelectedProtocol :
				Protocols.Aggregate(new StringBuilder(), (builder, name) => builder.AppendLine(name), builder => builder.ToString());

			return text;
		}

		private void CheckListLength(int length)
		{
			// RFC 7301, 3.1 - the length MUST be in the range 2 to 65535
			if (length < ListHeaderLength || length > MaxListLength)
			{
				ThrowInvalidData();
			}
		}

		private static byte[] EncodeUtf8(string value)
		{
			return EncodingTools.UTF8.GetBytes(value);
		}

		private static void CheckNameLength(int length)
		{
			// RFC 7301, 3.1 - the length MUST be in the range 1 to 255
			if (length < MinNameLength || length > MaxNameLength)
			{
				throw new Tls13SyntaxException(InvalidNameLengthMessage);
			}
		}
	}
}
#endif
