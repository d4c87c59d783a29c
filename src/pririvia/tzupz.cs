/*
 * Wraps a context byte slice with a flag that only the constructor sets, so converting a default
 * instance to bytes throws. Equality and hashing use only the slice. epxml returns the slice
 * without that check, and czfez.kzqgj reads it that way.
 */
using System;
using System.Runtime.CompilerServices;

namespace pririvia
{
	internal struct tzupz : IEquatable<tzupz>
	{
		public tzupz(ArraySlice<byte> context)
		{
			this = default(tzupz);
			this.context = context;
			this.isValid = true;
		}

		public bool qoish
		{
			get
			{
				return this.isValid;
			}
		}

		public ArraySlice<byte> epxml
		{
			get
			{
				return this.context;
			}
		}

		public bool Equals(tzupz other)
		{
			return this.epxml.Equals(other.epxml);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			return obj is tzupz && this.Equals((tzupz)obj);
		}

		public override int GetHashCode()
		{
			return this.epxml.GetHashCode();
		}

		public static implicit operator ArraySlice<byte>(tzupz context)
		{
			if (!context.qoish)
			{
				ThrowHelper.ThrowMisuseOfStruct<tzupz>();
			}
			return context.epxml;
		}

		[ommug]
		private ArraySlice<byte> context;

		[ommug]
		private bool isValid;
	}
}
