/*
 * Represents the post-handshake-auth extension, which carries no data. Construction passes a data
 * length of 0 to the base, parsing accepts only a zero leading length, and encoding writes just
 * that 0. A shared Instance for ClientHello is kept, and every instance compares equal to every
 * other.
 */
using Extension = pririvia.TlsExtension;
using PacketStream = pririvia.PacketStream;
using BigEndianDataReader = pririvia.BigEndianDataReader;
using ExtensionType = pririvia.ExtensionType;
using HandshakeType = Rebex.Net.HandshakeType;
using System;
using Rebex.Net.Tls13;

namespace HttpLib
{
	internal class PostHandshakeAuthExtension : Extension, IEquatable<PostHandshakeAuthExtension>
	{
		private const ushort DataLength = 0;

		public PostHandshakeAuthExtension(HandshakeType handshakeType)
			: base(ExtensionType.PostHandshakeAuth, handshakeType, DataLength)
		{
		}

		public PostHandshakeAuthExtension(pririvia.ArraySlice<byte> rawData, HandshakeType handshakeType)
			: base(ExtensionType.PostHandshakeAuth, rawData, handshakeType)
		{
			this.Parse();
		}

		public static PostHandshakeAuthExtension Instance
		{
			get
			{
				return PostHandshakeAuthExtension.sInstance;
			}
		}

		public bool Equals(PostHandshakeAuthExtension other)
		{
			// The extension has no content, so any two instances compare equal.
			return true;
		}

		public override bool Equals(object obj)
		{
			if (object.ReferenceEquals(null, obj))
			{
				return false;
			}
			return obj is PostHandshakeAuthExtension && this.Equals((PostHandshakeAuthExtension)obj);
		}

		public override int GetHashCode()
		{
			// All instances share the type's hash, which keeps the hash consistent with Equals.
			return base.GetType().GetHashCode();
		}

		protected override ushort ComputeLength()
		{
			return 0;
		}

		protected override void EncodeContent(PacketStream stream)
		{
			stream.WriteUInt16(0);
		}

		private void Parse()
		{
			using (BigEndianDataReader reader = pririvia.lcclm.cdvvz.eavur(this.Data))
			{
				// Data is rejected unless the leading length is 0 and wsobb returns true for the
				// reader.
				if (reader.ReadUInt16() != 0 || !pririvia.gmdog.wsobb(reader))
				{
					base.ThrowInvalidData(null, null);
				}
			}
		}

		/// <summary>
		/// Built once for ClientHello and shared through Instance.
		/// </summary>
		private static readonly PostHandshakeAuthExtension sInstance = new PostHandshakeAuthExtension(HandshakeType.ClientHello);
	}
}
