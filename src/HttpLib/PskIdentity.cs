using System;

namespace HttpLib
{
	internal struct PskIdentity : IEquatable<PskIdentity>
	{
		public const int MaxLength = 65535;

		public const int MinLength = 1;

		private readonly bool mIsValid;

		private readonly pririvia.ArraySlice<byte> mIdentity;

		private readonly uint mObfuscatedTicketAge;

		public PskIdentity(pririvia.ArraySlice<byte> identity, uint obfuscatedTicketAge)
		{
			this = default(PskIdentity);
			// Null and empty identities are rejected; this also rejects a zero length read by
			// FromReader, with ArgumentException.
			if (identity.IsNull || identity.Length > MaxLength || identity.Length < 1)
			{
				throw new ArgumentException("identity");
			}
			this.mIdentity = identity;
			this.mObfuscatedTicketAge = obfuscatedTicketAge;
			this.mIsValid = true;
		}

		public bool IsValid
		{
			get
			{
				return this.mIsValid;
			}
		}

		public pririvia.ArraySlice<byte> Identity
		{
			get
			{
				return this.mIdentity;
			}
		}

		public uint ObfuscatedTicketAge
		{
			get
			{
				return this.mObfuscatedTicketAge;
			}
		}

		public bool Equals(PskIdentity other)
		{
			if (this.Identity.Equals(other.Identity))
			{
				return this.ObfuscatedTicketAge == other.ObfuscatedTicketAge;
			}
			return false;
		}

		public override bool Equals(object obj)
		{
			if (object.ReferenceEquals(null, obj))
			{
				return false;
			}
			return obj is PskIdentity && this.Equals((PskIdentity)obj);
		}

		public override int GetHashCode()
		{
			// The uint is cast to int for the XOR, so values above int.MaxValue contribute as
			// negative numbers.
			return this.Identity.GetHashCode() * 397 ^ (int)this.ObfuscatedTicketAge;
		}

		public int GetRawLength()
		{
			ThrowIfUninitialized();
			// The 2-byte length, the identity and the 4-byte value: a 10-byte identity gives 16.
			return 2 + this.mIdentity.Length + 4;
		}

		public static PskIdentity FromReader(pririvia.BigEndianDataReader reader)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("bigEndianDataReader");
			}
			ushort length = reader.ReadUInt16();
			pririvia.ArraySlice<byte> identity = reader.pcoid(length);
			uint obfuscatedTicketAge = reader.ReadUInt32();
			// Range checks happen in the constructor, so malformed lengths surface as
			// ArgumentException.
			return new PskIdentity(identity, obfuscatedTicketAge);
		}

		public void PackTo(pririvia.PacketStream stream)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}
			ThrowIfUninitialized();
			// Writes the same layout that FromReader reads: the length, the bytes, then the 32-bit
			// value.
			stream.WriteUInt16((ushort)this.mIdentity.Length);
			stream.WriteBytes(this.mIdentity.ToArray());
			stream.WriteUInt32(this.mObfuscatedTicketAge);
		}

		private void ThrowIfUninitialized()
		{
			if (!IsValid)
			{
				pririvia.ThrowHelper.ThrowMisuseOfStruct<PskIdentity>();
			}
		}

		public static Func<pririvia.BigEndianDataReader, PskIdentity> ReaderFunc = new Func<pririvia.BigEndianDataReader, PskIdentity>(FromReader);
	}
}
