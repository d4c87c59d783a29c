/*
 * Wraps an int byte length so it is not confused with other ints. It converts implicitly to int,
 * equality and hash use the value alone, there is no range check, and a default instance holds 0.
 */
using System;

namespace Rebex.Net.Tls13
{
    internal struct MessageLength : IEquatable<MessageLength>
    {
        public MessageLength(int value)
            : this()
        {
            this.Value = value;
        }

        public int Value
        {
            get;
            private set;
        }

        /// <summary>
        /// Lets a MessageLength be compared directly with an int count, as AuthTag does.
        /// </summary>
        public static implicit operator int(MessageLength @this)
        {
            return @this.Value;
        }

        public bool Equals(MessageLength other)
        {
            return Value == other.Value;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            return obj is MessageLength && Equals((MessageLength)obj);
        }

        public override int GetHashCode()
        {
            return Value;
        }
    }
}
