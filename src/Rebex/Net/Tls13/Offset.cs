/*
 * Wraps an int offset in its own type, converting implicitly back to int for indexing. Equality
 * and hash depend only on the value, and a default instance holds 0.
 */
using System;

namespace Rebex.Net.Tls13
{
    /// <summary>
    /// Zero based byte offset of a value inside a buffer.
    /// </summary>
    internal struct Offset : IEquatable<Offset>
    {

        /// <summary>
        /// No range check is made, so a negative value is stored as given.
        /// </summary>
        public Offset(int value)
            : this()
        {
            OffsetValue = value;
        }

        public int OffsetValue
        {
            get;
            private set;
        }

        /// <summary>
        /// Implicit conversion lets an Offset be passed wherever an int index is expected.
        /// </summary>
        public static implicit operator int(Offset @this) { return @this.OffsetValue; }

        public bool Equals(Offset other)
        {
            return OffsetValue == other.OffsetValue;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            return obj is Offset && Equals((Offset)obj);
        }

        public override int GetHashCode()
        {
            return OffsetValue;
        }
    }
}
