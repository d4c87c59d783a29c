/*
 * Holds one key share: a named group plus its key-exchange bytes, with an IsValid flag that tells
 * a constructed value from default(KeyShareEntry). ReadFrom decodes the wire form (group code,
 * 16-bit length, bytes). PackTo writes the same layout back, and GetRawLength reports its size.
 * The extension classes use these methods to size, encode and parse their share lists.
 */
using NamedGroup = pririvia.NamedGroup;
using System;
using Rebex.Net.Tls13;

namespace HttpLib
{
	internal struct KeyShareEntry : IEquatable<KeyShareEntry>
	{
		private readonly NamedGroup mGroup;

		private readonly pririvia.ArraySlice<byte> mKeyExchange;

		/// <summary>
		/// False on default(KeyShareEntry). PackTo refuses such a value, and Equals never matches
		/// it to a constructed entry.
		/// </summary>
		private readonly bool mIsValid;

		public const int MinKeyExchangeLength = 1;

		public const int MaxKeyExchangeLength = 65535;

		public KeyShareEntry(NamedGroup group, pririvia.ArraySlice<byte> keyExchange)
		{
			this = default(KeyShareEntry);
			if (keyExchange.IsNull)
			{
				throw new ArgumentNullException("keyExchange");
			}
			this.mGroup = group;
			this.mKeyExchange = keyExchange;
			this.mIsValid = true;
		}

		public NamedGroup Group
		{
			get
			{
				return this.mGroup;
			}
		}

		public pririvia.ArraySlice<byte> KeyExchange
		{
			get
			{
				return this.mKeyExchange;
			}
		}

		public bool IsValid
		{
			get
			{
				return this.mIsValid;
			}
		}

		public ushort GetRawLength()
		{
			// 2 bytes of group code plus 2 of length plus the key: a 32-byte key gives 36.
			return (ushort)(4 + this.KeyExchange.Length);
		}

		public void PackTo(pririvia.PacketStream stream)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}
			if (!this.IsValid)
			{
				pririvia.ThrowHelper.ThrowMisuseOfStruct<KeyShareEntry>();
			}
			stream.WriteUInt16((ushort)this.Group);
			stream.WriteUInt16((ushort)this.KeyExchange.Length);
			stream.WriteBytes(this.KeyExchange.ToArray());
		}

		public static KeyShareEntry ReadFrom(pririvia.BigEndianDataReader reader)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("bigEndianReader");
			}
			ushort group = reader.ReadUInt16();
			ushort length = reader.ReadUInt16();
			// MinKeyExchangeLength is enforced only here, so a zero-length key read from the wire
			// throws Tls13SyntaxException.
			if (length < 1 || length > MaxKeyExchangeLength)
			{
				throw new Tls13SyntaxException("Invalid raw (byte[]) data for extension.");
			}
			pririvia.ArraySlice<byte> keyExchange = reader.pcoid(length);
			return new KeyShareEntry((NamedGroup)group, keyExchange);
		}

		public bool Equals(KeyShareEntry other)
		{
			if (this.IsValid == other.IsValid && this.Group == other.Group)
			{
				return this.KeyExchange.Equals(other.KeyExchange);
			}
			return false;
		}

		public override bool Equals(object obj)
		{
			if (object.ReferenceEquals(null, obj))
			{
				return false;
			}
			return obj is KeyShareEntry && this.Equals((KeyShareEntry)obj);
		}

		public override int GetHashCode()
		{
			// Mixes IsValid, the group code and the key hash with the multiplier 397, in the same
			// order that Equals compares them.
			return (this.IsValid.GetHashCode() * 397 ^ (ushort)this.Group) * 397 ^ this.KeyExchange.GetHashCode();
		}
	}
}
