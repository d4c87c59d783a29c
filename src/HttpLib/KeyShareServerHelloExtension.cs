/*
 * Represents the key-share extension that carries exactly one KeyShareEntry. It is either built
 * from a valid entry or parsed from raw bytes, and KeyShareEntry.ReadFrom decodes the entry's own
 * fields. ComputeLength caches the entry's raw length, and EncodeContent writes that cached value
 * before packing the entry, so the two must be called in that order.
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
	internal class KeyShareServerHelloExtension : Extension, IEquatable<KeyShareServerHelloExtension>
	{
		private KeyShareEntry mServerShare;
		private ushort mExtensionRawlength;

		public KeyShareServerHelloExtension(KeyShareEntry serverShare, HandshakeType handshakeType)
			: base(ExtensionType.KeyShare, handshakeType)
		{
			// Rejects default(KeyShareEntry), whose IsValid is false; the exception raised is
			// ArgumentNullException.
			if (!serverShare.IsValid)
			{
				throw new ArgumentNullException("serverShare");
			}
			this.mServerShare = serverShare;
		}

		public KeyShareServerHelloExtension(pririvia.ArraySlice<byte> rawData, HandshakeType handshakeType)
			: base(ExtensionType.KeyShare, rawData, handshakeType)
		{
			this.Parse();
		}

		public KeyShareEntry ServerShare
		{
			get
			{
				return this.mServerShare;
			}
		}

		private void Parse()
		{
			using (BigEndianDataReader reader = pririvia.lcclm.cdvvz.eavur(this.Data))
			{
				// Only a zero leading length is rejected here; the entry's own key length is
				// checked inside KeyShareEntry.ReadFrom.
				if (reader.ReadUInt16() == 0)
				{
					base.ThrowInvalidData(null, null);
				}
				this.mServerShare = KeyShareEntry.ReadFrom(reader);
				if (!pririvia.gmdog.wsobb(reader))
				{
					base.ThrowInvalidData(null, null);
				}
			}
		}

		public bool Equals(KeyShareServerHelloExtension other)
		{
			return this.ServerShare.Equals(other.ServerShare);
		}

		public override bool Equals(object obj)
		{
			if (object.ReferenceEquals(null, obj))
			{
				return false;
			}
			return obj is KeyShareServerHelloExtension && this.Equals((KeyShareServerHelloExtension)obj);
		}

		public override int GetHashCode()
		{
			return this.ServerShare.GetHashCode();
		}

		protected override ushort ComputeLength()
		{
			// The content length equals the single entry's raw length, for example 36 for a
			// 32-byte key.
			this.mExtensionRawlength = this.mServerShare.GetRawLength();
			return this.mExtensionRawlength;
		}

		protected override void EncodeContent(PacketStream stream)
		{
			if (!this.ServerShare.IsValid)
			{
				throw new InvalidOperationException("Invalid (uninitialized) extension.");
			}
			// Writes the value cached by ComputeLength, so ComputeLength must run first.
			stream.WriteUInt16(this.mExtensionRawlength);
			this.mServerShare.PackTo(stream);
		}
	}
}
