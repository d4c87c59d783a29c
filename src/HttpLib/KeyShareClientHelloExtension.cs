/*
 * Builds and parses the TLS 1.3 client key-share extension body, which is a list of KeyShareEntry
 * values preceded by two 16-bit lengths. One constructor keeps shares supplied by the caller. The
 * other runs Parse over the raw bytes, which passes each entry to KeyShareEntry.ReadFrom through
 * the cached sEntryReader delegate. For encoding, ComputeLength sums the entries and caches both
 * lengths in fields, and EncodeContent writes those cached values, so ComputeLength has to run on
 * the current shares before EncodeContent.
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
	internal class KeyShareClientHelloExtension : Extension, IEquatable<KeyShareClientHelloExtension>
	{
		private pririvia.OneOrMany<KeyShareEntry> mClientShares;
		/// <summary>
		/// Set by ComputeLength and read by EncodeContent, like mClientSharesRawLength below; both
		/// stay zero until ComputeLength runs.
		/// </summary>
		private ushort mExtensionRawLength;
		private int mClientSharesRawLength;

		public KeyShareClientHelloExtension(pririvia.OneOrMany<KeyShareEntry> clientShares, HandshakeType handshakeType)
			: base(ExtensionType.KeyShare, handshakeType)
		{
			this.mClientShares = clientShares;
		}

		public KeyShareClientHelloExtension(pririvia.ArraySlice<byte> rawData, HandshakeType handshakeType)
			: base(ExtensionType.KeyShare, rawData, handshakeType)
		{
			this.Parse();
		}

		public pririvia.OneOrMany<KeyShareEntry> ClientShares
		{
			get
			{
				return this.mClientShares;
			}
		}

		private void Parse()
		{
			using (BigEndianDataReader reader = pririvia.lcclm.cdvvz.eavur(this.Data))
			{
				// The leading 16-bit length must be at least 2, enough for the inner list length;
				// anything smaller rejects the data before the list is read.
				if (reader.ReadUInt16() < 2)
				{
					base.ThrowInvalidData(null, null);
				}
				// ReadClientShares returns an ArraySlice, which is converted to OneOrMany for
				// storage.
				this.mClientShares = (pririvia.OneOrMany<KeyShareEntry>)ReadClientShares(reader);
				// Parsing also fails when wsobb returns false for the reader after the list has
				// been read.
				if (!pririvia.gmdog.wsobb(reader))
				{
					base.ThrowInvalidData(null, null);
				}
			}
		}

		public bool Equals(KeyShareClientHelloExtension other)
		{
			return this.ClientShares.Equals(other.ClientShares);
		}

		public override bool Equals(object obj)
		{
			if (object.ReferenceEquals(null, obj))
			{
				return false;
			}
			return obj is KeyShareClientHelloExtension && this.Equals((KeyShareClientHelloExtension)obj);
		}

		public override int GetHashCode()
		{
			return this.ClientShares.GetHashCode();
		}

		protected override ushort ComputeLength()
		{
			this.mClientSharesRawLength = 0;
			foreach (KeyShareEntry item in this.ClientShares)
			{
				this.mClientSharesRawLength += item.GetRawLength();
			}
			// Adds the 2-byte list length to the summed entries: shares of 36 and 69 bytes give
			// 105 for the list and 107 here.
			this.mExtensionRawLength = (ushort)(this.mClientSharesRawLength + 2);
			return this.mExtensionRawLength;
		}

		protected override void EncodeContent(PacketStream stream)
		{
			stream.WriteUInt16(this.mExtensionRawLength);
			stream.WriteUInt16((ushort)this.mClientSharesRawLength);
			foreach (KeyShareEntry item in this.ClientShares)
			{
				item.PackTo(stream);
			}
		}

		private static pririvia.ArraySlice<KeyShareEntry> ReadClientShares(BigEndianDataReader reader)
		{
			ushort length = reader.ReadUInt16();
			// A zero list length returns an empty slice without calling mdnbo, so an empty share
			// list is accepted.
			if (length == 0)
			{
				return pririvia.ArraySlice<KeyShareEntry>.Empty;
			}
			return pririvia.gmdog.mdnbo<KeyShareEntry>(reader, sEntryReader, length);
		}

		private static KeyShareEntry ReadEntry(BigEndianDataReader reader)
		{
			return KeyShareEntry.ReadFrom(reader);
		}

		private static Func<BigEndianDataReader, KeyShareEntry> sEntryReader = new Func<BigEndianDataReader, KeyShareEntry>(ReadEntry);
	}
}
