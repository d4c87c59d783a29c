/*
 * Holds one PSK binder value of 32 to 255 bytes, written on the wire with a 1-byte length prefix.
 * FromReader and ReaderFunc decode that form for OfferedPskEntry, and GetRawLength and PackTo size
 * and write it. A default value is invalid, and sizing or packing it throws.
 */
using System;

namespace HttpLib
{
	internal struct PskBinder : IEquatable<PskBinder>
	{
		public const int MaxLength = 255;

		public const int MinLength = 32;

		private readonly bool mIsValid;

		private readonly pririvia.ArraySlice<byte> mValue;

		public PskBinder(pririvia.ArraySlice<byte> value)
		{
			this = default(PskBinder);
			// Null, too short and too long all raise the same ArgumentException. This also covers
			// parsed lengths below 32.
			if (value.IsNull || value.Length < MinLength || value.Length > MaxLength)
			{
				throw new ArgumentException("value");
			}
			this.mValue = value;
			this.mIsValid = true;
		}

		public pririvia.ArraySlice<byte> Value
		{
			get
			{
				return this.mValue;
			}
		}

		public bool IsValid
		{
			get
			{
				return this.mIsValid;
			}
		}

		public bool Equals(PskBinder other)
		{
			return this.Value.Equals(other.Value);
		}

		public override bool Equals(object obj)
		{
			if (object.ReferenceEquals(null, obj))
			{
				return false;
			}
			return obj is PskBinder && this.Equals((PskBinder)obj);
		}

		public override int GetHashCode()
		{
			return this.Value.GetHashCode();
		}

		public int GetRawLength()
		{
			ThrowIfUninitialized();
			// The value plus its 1-byte prefix: a 32-byte binder is 33.
			return 1 + this.Value.Length;
		}

		public void PackTo(pririvia.PacketStream packetStream)
		{
			if (packetStream == null)
			{
				throw new ArgumentNullException("packetStream");
			}
			ThrowIfUninitialized();
			// The byte cast cannot lose bits, because the constructor limits values to 255 bytes.
			packetStream.zzlll((byte)this.mValue.Length);
			packetStream.WriteBytes(this.mValue.ToArray());
		}

		public static PskBinder FromReader(pririvia.BigEndianDataReader reader)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("bigEndianDataReader");
			}
			// The length is a single byte, so it can never exceed MaxLength; values under 32 are
			// caught by the constructor.
			byte length = reader.chgzi();
			return new PskBinder(reader.pcoid(length));
		}

		private void ThrowIfUninitialized()
		{
			if (!IsValid)
			{
				pririvia.ThrowHelper.ThrowMisuseOfStruct<PskBinder>();
			}
		}

		public static Func<pririvia.BigEndianDataReader, PskBinder> ReaderFunc = new Func<pririvia.BigEndianDataReader, PskBinder>(FromReader);
	}
}
