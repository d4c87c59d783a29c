/*
 * Holds the offered pre-shared-key data: a list of PskIdentity values and an equally long list of
 * PskBinder values. The constructor requires both lists to be non-empty, to contain only valid
 * items and to have equal counts, and ReadFrom passes parsed data through the same checks.
 * GetRawLength, GetBindersRawLength and PackTo derive the layout from the items' own raw lengths:
 * a 16-bit identities length, the identities, a 16-bit binders length, then the binders. A default
 * value is uninitialized, and each sizing or packing method except GetBindersRawLength throws on
 * it.
 */
using PacketStream = pririvia.PacketStream;
using BigEndianDataReader = pririvia.BigEndianDataReader;
using System;
using Rebex.Net.Tls13;

namespace HttpLib
{
	internal struct OfferedPskEntry : IEquatable<OfferedPskEntry>
	{
		/// <summary>
		/// The smallest identities block is one identity with a 1-byte value: 2 + 1 + 4 = 7 bytes.
		/// </summary>
		public const int MinIdentitiesLength = 7;

		public const int MaxIdentitiesLength = 65535;

		/// <summary>
		/// The smallest binders block is one 32-byte binder plus its 1-byte length prefix, which is
		/// 33.
		/// </summary>
		public const int MinBindersLength = 33;

		public const int MaxBindersLength = 65535;

		public const string LengthMismatchMessage = "Identities and binders should have same length.";

		private readonly pririvia.OneOrMany<PskIdentity> mIdentities;

		private readonly pririvia.OneOrMany<PskBinder> mBinders;

		private readonly bool mIsInitialized;

		public OfferedPskEntry(pririvia.OneOrMany<PskIdentity> identities, pririvia.OneOrMany<PskBinder> binders)
		{
			// The single case checks Single directly, and the many case loops through
			// AreIdentitiesValid; an empty list fails either way.
			if (identities.IsEmpty || (identities.IsSingle && !identities.Single.IsValid || identities.IsMany && !AreIdentitiesValid(identities)))
			{
				throw new ArgumentException("identities");
			}
			if (binders.IsEmpty || (binders.IsSingle && !binders.Single.IsValid || binders.IsMany && !AreBindersValid(binders)))
			{
				throw new ArgumentException("binders");
			}
			// Each identity pairs with one binder, so the counts must match. Parsed data with
			// unequal counts fails here with ArgumentException rather than Tls13SyntaxException.
			if (identities.Count != binders.Count)
			{
				throw new ArgumentException(LengthMismatchMessage);
			}
			this.mIdentities = identities;
			this.mBinders = binders;
			this.mIsInitialized = true;
		}

		private static bool AreIdentitiesValid(pririvia.OneOrMany<PskIdentity> identities)
		{
			foreach (PskIdentity item in identities)
			{
				if (!item.IsValid)
				{
					return false;
				}
			}
			return true;
		}

		private static bool AreBindersValid(pririvia.OneOrMany<PskBinder> binders)
		{
			foreach (PskBinder item in binders)
			{
				if (!item.IsValid)
				{
					return false;
				}
			}
			return true;
		}

		public pririvia.OneOrMany<PskIdentity> Identities
		{
			get
			{
				return this.mIdentities;
			}
		}

		public pririvia.OneOrMany<PskBinder> Binders
		{
			get
			{
				return this.mBinders;
			}
		}

		public bool IsInitialized
		{
			get
			{
				return this.mIsInitialized;
			}
		}

		public bool Equals(OfferedPskEntry other)
		{
			if (this.Identities.Equals(other.Identities))
			{
				return this.Binders.Equals(other.Binders);
			}
			return false;
		}

		public override bool Equals(object obj)
		{
			if (object.ReferenceEquals(null, obj))
			{
				return false;
			}
			return obj is OfferedPskEntry && this.Equals((OfferedPskEntry)obj);
		}

		public override int GetHashCode()
		{
			return this.Identities.GetHashCode() * 397 ^ this.Binders.GetHashCode();
		}

		public int GetRawLength()
		{
			ThrowIfNotInitialized();
			// One 10-byte identity takes 16 bytes and one 32-byte binder takes 33, giving 2 + 16 +
			// 2 + 33 = 53.
			return 2 + GetJoinedIdentitiesLength() + 2 + GetJoinedBindersLength();
		}

		public void PackTo(PacketStream stream)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}
			ThrowIfNotInitialized();
			PackJoinedIdentitiesTo(stream);
			// The binders block follows the identities with its own 16-bit length, in the order
			// that ReadFrom expects.
			stream.WriteUInt16(GetJoinedBindersLength());
			if (mBinders.IsSingle)
			{
				PskBinder soleItem = mBinders.Single;
				soleItem.PackTo(stream);
			}
			else
			{
				foreach (PskBinder item in Binders)
				{
					item.PackTo(stream);
				}
			}
		}

		public static OfferedPskEntry ReadFrom(BigEndianDataReader reader)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("bigEndianDataReader");
			}
			ushort identitiesLength = reader.ReadUInt16();
			// The length is checked before any identity is read, so a block too short for even one
			// identity fails fast.
			if (identitiesLength < 7 || identitiesLength > 65535)
			{
				throw new Tls13SyntaxException("Invalid raw (byte[]) data for extension.");
			}
			pririvia.ArraySlice<PskIdentity> identities = pririvia.gmdog.mdnbo<PskIdentity>(reader, PskIdentity.ReaderFunc, identitiesLength);
			ushort bindersLength = reader.ReadUInt16();
			if (bindersLength < MinBindersLength || bindersLength > 65535)
			{
				throw new Tls13SyntaxException("Invalid raw (byte[]) data for extension.");
			}
			pririvia.ArraySlice<PskBinder> binders = pririvia.gmdog.mdnbo<PskBinder>(reader, PskBinder.ReaderFunc, bindersLength);
			// The slices convert to OneOrMany, and the constructor then applies the validity and
			// count checks.
			return new OfferedPskEntry((pririvia.OneOrMany<PskIdentity>)identities, (pririvia.OneOrMany<PskBinder>)binders);
		}

		public int GetBindersRawLength()
		{
			// The size of the binders block alone, including its 2-byte prefix: 35 for one 32-byte
			// binder.
			return 2 + GetJoinedBindersLength();
		}

		private void PackJoinedIdentitiesTo(PacketStream stream)
		{
			stream.WriteUInt16(GetJoinedIdentitiesLength());
			if (mIdentities.IsSingle)
			{
				PskIdentity soleItem = mIdentities.Single;
				soleItem.PackTo(stream);
			}
			else
			{
				foreach (PskIdentity item in mIdentities.Many)
				{
					item.PackTo(stream);
				}
			}
		}

		private void ThrowIfNotInitialized()
		{
			if (!IsInitialized)
			{
				pririvia.ThrowHelper.ThrowMisuseOfStruct<OfferedPskEntry>();
			}
		}

		/// <summary>
		/// Sums each binder's raw length; the total is cast to 16 bits for the length prefix.
		/// </summary>
		private ushort GetJoinedBindersLength()
		{
			int total;
			if (mBinders.IsSingle)
			{
				PskBinder soleItem = mBinders.Single;
				return (ushort)soleItem.GetRawLength();
			}
			total = 0;
			foreach (PskBinder item in mBinders.Many)
			{
				total += item.GetRawLength();
			}
			return (ushort)total;
		}

		private ushort GetJoinedIdentitiesLength()
		{
			int total;
			if (mIdentities.IsSingle)
			{
				PskIdentity soleItem = mIdentities.Single;
				return (ushort)soleItem.GetRawLength();
			}
			total = 0;
			foreach (PskIdentity item in mIdentities.Many)
			{
				total += item.GetRawLength();
			}
			return (ushort)total;
		}
	}
}
