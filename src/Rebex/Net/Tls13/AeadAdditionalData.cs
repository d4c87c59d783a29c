/*
 * Wraps a byte slice that must hold exactly five bytes and rejects any other length when
 * constructed. A value made with default or new() keeps IsValid false, which Debug_ThrowIfInvalid
 * reports in debug builds only. Equality and hashing defer entirely to the wrapped slice.
 */
using Preserve = pririvia.ommugAttribute;
using System;

namespace Rebex.Net.Tls13
{
    /// <summary>
    /// AEAD additional data as defined in RFC8446: the 5-byte record header.
    /// </summary>
    internal struct AeadAdditionalData : IEquatable<AeadAdditionalData>
    {
        [Preserve]
        pririvia.ArraySlice<byte> bytes;

        /// <summary>
        /// True when the value was created from valid data.
        /// </summary>
        public bool IsValid
        {
            get { return isValid; }
        }
        /// <summary>
        /// Only the constructor sets this, so a default instance always reports IsValid as false.
        /// </summary>
        [Preserve]
        bool isValid;

        public AeadAdditionalData(pririvia.ArraySlice<byte> value)
        {
            // A slice of 4 or 13 bytes throws here, so any instance built through this constructor
            // holds exactly five bytes.
            if (value.Count != 5)
                throw new ArgumentException("value");

            bytes = value;
            isValid = true;
        }

        public pririvia.ArraySlice<byte> Bytes
        {
            get { return bytes; }
        }

        /// <summary>
        /// The Conditional attribute removes every call to this method from non-DEBUG builds, so
        /// release code gets no check.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        public void Debug_ThrowIfInvalid()
        {
            if (!IsValid)
                pririvia.ThrowHelper.ThrowMisuseOfStruct<AeadAdditionalData>();
        }

        public static implicit operator pririvia.ArraySlice<byte>(AeadAdditionalData aeadAdditionalData)
        {
            return aeadAdditionalData.Bytes;
        }
        public bool Equals(AeadAdditionalData other)
        {
            return bytes.Equals(other.bytes);
        }
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            // Null and boxed values of any other type compare unequal.
            return obj is AeadAdditionalData && Equals((AeadAdditionalData)obj);
        }
        public override int GetHashCode()
        {
            unchecked // overflow is fine
            {
                // The slice hash times 397 may exceed int range; unchecked lets it wrap instead of
                // throwing.
                return bytes.GetHashCode() * 397;
            }
        }
    }
}
