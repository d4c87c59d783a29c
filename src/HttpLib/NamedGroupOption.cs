/*
 * Pairs a named group with an enabled flag as a mutable value with public fields; equality and
 * hashing use both fields.
 */
using NamedGroup = pririvia.NamedGroup;
using System;
using System.Collections.Generic;

namespace HttpLib
{
	internal struct NamedGroupOption : IEquatable<NamedGroupOption>
	{
		public NamedGroup Group;

		public bool IsEnabled;

		public NamedGroupOption(NamedGroup group, bool isEnabled)
		{
			this.Group = group;
			this.IsEnabled = isEnabled;
		}

		public bool Equals(NamedGroupOption other)
		{
			return EqualityComparer<NamedGroup>.Default.Equals(this.Group, other.Group) && this.IsEnabled == other.IsEnabled;
		}

		public override bool Equals(object obj)
		{
			if (object.ReferenceEquals(null, obj))
			{
				return false;
			}
			return obj is NamedGroupOption && this.Equals((NamedGroupOption)obj);
		}

		public override int GetHashCode()
		{
			// Multiplies the group code by 397 and XORs in the flag's hash, so the same group with
			// a different flag usually hashes differently.
			return (ushort)this.Group * 397 ^ this.IsEnabled.GetHashCode();
		}
	}
}
