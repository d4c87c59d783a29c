/*
 * Encodes and decodes the supported-groups extension, a list of 16-bit group codes preceded by a
 * 16-bit byte count. Parse checks the outer length, then requires a non-zero, even list length
 * within range, and reads length / 2 codes through the cached sNamedGroupReader delegate.
 * ComputeLength caches the list and extension lengths, and EncodeContent writes them before the
 * codes, so ComputeLength must be called first.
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
	internal class NamedGroupListClientHelloExtension : Extension, IEquatable<NamedGroupListClientHelloExtension>
	{
		private pririvia.ArraySlice<NamedGroup> mList;
		private int mNamedGroupsSectionRawLength;
		private ushort mRawExtensionLength;
		public const int MinListLength = 2;
		public const int MaxListLength = 65535;

		public NamedGroupListClientHelloExtension(pririvia.ArraySlice<NamedGroup> list, HandshakeType handshakeType)
			: base(ExtensionType.SupportedGroups, handshakeType)
		{
			if (list.IsNull)
			{
				throw new ArgumentNullException("list");
			}
			this.mList = list;
		}

		public NamedGroupListClientHelloExtension(pririvia.ArraySlice<byte> rawData, HandshakeType handshakeType)
			: base(ExtensionType.SupportedGroups, rawData, handshakeType)
		{
			this.Parse();
		}

		public pririvia.ArraySlice<NamedGroup> NamedGroups
		{
			get
			{
				return this.mList;
			}
		}

		private void Parse()
		{
			using (BigEndianDataReader reader = pririvia.lcclm.cdvvz.eavur(this.Data))
			{
				// The outer length must leave room for the 2-byte list length; smaller values
				// reject the data.
				if (reader.ReadUInt16() < 2)
				{
					base.ThrowInvalidData(null, null);
				}
				ushort length = reader.ReadUInt16();
				if (length == 0)
				{
					// An empty list is rejected with its own message, before the general range
					// check.
					base.ThrowInvalidData(null, " Received empty extension.");
				}
				// Each group code is 2 bytes, so an odd byte count cannot hold whole codes and is
				// rejected.
				if (length < 2 || length > MaxListLength || IsOdd(length))
				{
					base.ThrowInvalidData(null, null);
				}
				// A 6-byte list gives 3 group codes.
				int count = length / 2;
				this.mList = pririvia.gmdog.ykied<NamedGroup>(reader, sNamedGroupReader, count);
				if (!pririvia.gmdog.wsobb(reader))
				{
					base.ThrowInvalidData(null, null);
				}
			}
		}

		private static NamedGroup ReadNamedGroup(BigEndianDataReader reader)
		{
			return (NamedGroup)reader.ReadUInt16();
		}

		private static bool IsOdd(ushort value)
		{
			return value % 2 != 0;
		}

		public bool Equals(NamedGroupListClientHelloExtension other)
		{
			return this.NamedGroups.Equals(other.NamedGroups);
		}

		public override bool Equals(object obj)
		{
			if (object.ReferenceEquals(null, obj))
			{
				return false;
			}
			return obj is NamedGroupListClientHelloExtension && this.Equals((NamedGroupListClientHelloExtension)obj);
		}

		public override int GetHashCode()
		{
			return this.NamedGroups.GetHashCode();
		}

		protected override ushort ComputeLength()
		{
			// The cast applies to Length before the multiply, which is done in int: 3 groups give
			// 6 bytes, and the extension length is 8.
			this.mNamedGroupsSectionRawLength = (ushort)this.NamedGroups.Length * 2;
			this.mRawExtensionLength = (ushort)(this.mNamedGroupsSectionRawLength + 2);
			return this.mRawExtensionLength;
		}

		protected override void EncodeContent(PacketStream stream)
		{
			stream.WriteUInt16(this.mRawExtensionLength);
			stream.WriteUInt16((ushort)this.mNamedGroupsSectionRawLength);
			foreach (NamedGroup item in this.mList)
			{
				stream.WriteUInt16((ushort)item);
			}
		}

		private static readonly Func<BigEndianDataReader, NamedGroup> sNamedGroupReader = new Func<BigEndianDataReader, NamedGroup>(ReadNamedGroup);
	}
}
