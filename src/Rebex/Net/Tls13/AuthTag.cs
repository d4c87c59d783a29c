/*
 * Holds authentication tag bytes together with a separately stated length that must equal the
 * slice's count. The one-argument constructor takes the length from the slice itself, so it cannot
 * fail that check. A default instance keeps IsValid false, which Debug_ThrowIfInvalid reports only
 * in debug builds. Two tags are equal only when both their stored slices and their lengths match.
 */
using Preserve = pririvia.ommugAttribute;
using System;

namespace Rebex.Net.Tls13
{
    internal struct AuthTag : IEquatable<AuthTag>
    {
        [Preserve]
        pririvia.ArraySlice<byte> bytes;

        [Preserve]
        readonly MessageLength length;

        public bool IsValid
        {
            get { return isValid; }
        }
        /// <summary>
        /// Set only by the constructors, so default(AuthTag) reports IsValid as false.
        /// </summary>
        [Preserve]
        bool isValid;

        public AuthTag(pririvia.ArraySlice<byte> value, MessageLength length)
        {
            // MessageLength converts implicitly to int here; a 16-byte slice given with a length
            // of 12 throws.
            if (value.Count != length)
                throw new ArgumentException("value");

            // The field holds the result of Clone, not the slice the caller passed.
            this.bytes = value.Clone();
            this.length = length;
            this.isValid = true;
        }

        /// <summary>
        /// The length comes from value.Count, so the equality check in the main constructor always
        /// passes.
        /// </summary>
        public AuthTag(pririvia.ArraySlice<byte> value)
            : this(value, new MessageLength(value.Count)) { }

        public MessageLength Length
        {
            get { return length; }
        }

        public pririvia.ArraySlice<byte> Bytes
        {
            get { return bytes; }
        }

        [System.Diagnostics.Conditional("DEBUG")]
        public void Debug_ThrowIfInvalid()
        {
            if (!IsValid)
                pririvia.ThrowHelper.ThrowMisuseOfStruct<AuthTag>();
        }

        public static implicit operator pririvia.ArraySlice<byte>(AuthTag authTag)
        {
            return authTag.Bytes;
        }
        public bool Equals(AuthTag other)
        {
            return bytes.Equals(other.bytes) && length.Equals(other.length);
        }
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            return obj is AuthTag && Equals((AuthTag)obj);
        }
        public override int GetHashCode()
        {
            unchecked // overflow is fine
            {
                // Multiplication binds tighter than XOR, so this is (bytes hash * 397) ^ length
                // hash, where the length hash is its int value.
                return bytes.GetHashCode() * 397 ^ length.GetHashCode();
            }
        }
    }
}
