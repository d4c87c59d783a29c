using NamedGroup = pririvia.ihvgf;
using ExtensionType = pririvia.ulljb;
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

		public KeyShareClientHelloRetryRequestExtension(pririvia.tzply<byte> rawData, HandshakeType handshakeType)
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
			using (BigEndianDataReader reader = DataReaderProvider.Instance.CreateReader(this.mRawData))
			{
				if (reader.ReadUInt16() != 2)
				{
					base.ThrowParseError(null, null);
				}
				this.mNamedGroup = (NamedGroup)reader.ReadUInt16();
				if (!Tls13ProtocolHelper.IsAtEnd(reader))
				{
					base.ThrowParseError(null, null);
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
			return (ushort)this.SelectedGroup;
		}

		protected override ushort OnGetRawLength()
		{
			return 2;
		}

		protected override void OnPackExtensionData(PacketStream stream)
		{
			stream.WriteUInt16(2);
			stream.WriteUInt16((ushort)this.mNamedGroup);
		}
	}
}
