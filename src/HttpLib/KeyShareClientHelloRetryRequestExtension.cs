/*
 * Represents the key-share extension that carries one selected group as a 16-bit code, with no key
 * bytes. It can be built from a group value that EnumValidator checks, or parsed from raw bytes.
 * ComputeLength always returns 2, and EncodeContent writes that 2 followed by the group code.
 */
using Extension = pririvia.TlsExtension;
using PacketStream = pririvia.PacketStream;
using BigEndianDataReader = pririvia.BigEndianDataReader;
using NamedGroup = pririvia.NamedGroup;
using ExtensionType = pririvia.ExtensionType;
using HandshakeType = Rebex.Net.HandshakeType;
using System;
using Rebex.Net.Tls13;

namespace HttpLib
{
	internal class KeyShareClientHelloRetryRequestExtension : Extension, IEquatable<KeyShareClientHelloRetryRequestExtension>
	{
		public const ushort ExtensionDataLength = 2;

		private NamedGroup mNamedGroup;

		public KeyShareClientHelloRetryRequestExtension(NamedGroup selectedGroup, HandshakeType handshakeType)
			: base(ExtensionType.KeyShare, handshakeType)
		{
			EnumValidator.ThrowIfNotDefined(selectedGroup);
			this.mNamedGroup = selectedGroup;
		}

		public KeyShareClientHelloRetryRequestExtension(pririvia.ArraySlice<byte> rawData, HandshakeType handshakeType)
			: base(ExtensionType.KeyShare, rawData, handshakeType)
		{
			this.Parse();
		}

		public NamedGroup SelectedGroup
		{
			get
			{
				return this.mNamedGroup;
			}
		}

		private void Parse()
		{
			using (BigEndianDataReader reader = pririvia.lcclm.cdvvz.eavur(this.Data))
			{
				// The content must be exactly 2 bytes, the single group code; any other leading
				// length rejects the data.
				if (reader.ReadUInt16() != 2)
				{
					base.ThrowInvalidData(null, null);
				}
				// Unlike the constructor, this path casts the code without the defined-value
				// check, so group codes outside the enum are kept.
				this.mNamedGroup = (NamedGroup)reader.ReadUInt16();
				if (!pririvia.gmdog.wsobb(reader))
				{
					base.ThrowInvalidData(null, null);
				}
			}
		}

		public bool Equals(KeyShareClientHelloRetryRequestExtension other)
		{
			return this.SelectedGroup == other.SelectedGroup;
		}

		public override bool Equals(object obj)
		{
			if (object.ReferenceEquals(null, obj))
			{
				return false;
			}
			return obj is KeyShareClientHelloRetryRequestExtension && this.Equals((KeyShareClientHelloRetryRequestExtension)obj);
		}

		public override int GetHashCode()
		{
			// The group's 16-bit code serves as the hash, so equal groups give equal hashes.
			return (ushort)this.SelectedGroup;
		}

		protected override ushort ComputeLength()
		{
			return 2;
		}

		protected override void EncodeContent(PacketStream stream)
		{
			stream.WriteUInt16(2);
			stream.WriteUInt16((ushort)this.mNamedGroup);
		}
	}
}
