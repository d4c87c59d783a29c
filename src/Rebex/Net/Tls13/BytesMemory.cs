/*
 * Pairs a byte slice with the algorithm description it belongs to. An Iv's length is checked
 * against the cipher suite's IV length, and a Key's against the cipher's key length; a mismatch
 * throws in the constructor. Only the constructor sets the flag that marks a value as initialized,
 * so default(Iv) and default(Key) both report false. Both types compare and hash the slice and the
 * algorithm description together.
 */
using System;
using System.Diagnostics;

namespace Rebex.Net.Tls13
{
    /// <summary>
    /// Provides a value type containing an <c>IV</c> for cryptographic purposes (such as encrypting packets).
    /// </summary>
    internal struct Iv : IEquatable<Iv>
    {
        [ImmutableValue]
        private pririvia.ArraySlice<byte> ivValue;

        [ImmutableValue]
        private readonly CipherSuiteInfo cipherSuiteInfo;

        /// <summary>
        /// False in default(Iv). Only the constructor sets it to true, and IsInitialized and
        /// CheckInitialization read it.
        /// </summary>
        [ImmutableValue]
        private bool isInitialized;

        public Iv(pririvia.ArraySlice<byte> ivValue, CipherSuiteInfo cipherSuiteInfo)
        {
            // For example, a 12-byte slice for a suite whose IVLength is 16 throws here, so every
            // Iv built by this constructor has the suite's exact IV length.
            if (ivValue.Count != cipherSuiteInfo.IVLength)
            {
                throw new ArgumentException("ivValue");
            }

            this.ivValue = ivValue;
            this.cipherSuiteInfo = cipherSuiteInfo;
            this.isInitialized = true;
        }

        public bool IsInitialized
        {
            get { return this.isInitialized; }
        }

        public pririvia.ArraySlice<byte> IvValue
        {
            get { return this.ivValue; }
        }

        public CipherSuiteInfo CipherSuiteInfo
        {
            get { return this.cipherSuiteInfo; }
        }

        /// <summary>
        /// Conditional("DEBUG") removes calls to this method from builds compiled without the DEBUG
        /// symbol, so the check runs only in debug builds.
        /// </summary>
        [Conditional("DEBUG")]
        public void CheckInitialization()
        {
            if (!this.IsInitialized)
            {
                DisposableObject.RaiseUninitializedObjectDisposeException<Iv>();
            }
        }

        /// <summary>
        /// Unlike the Key conversion, this conversion does not check initialization, so default(Iv)
        /// converts to its default slice without an error.
        /// </summary>
        public static implicit operator pririvia.ArraySlice<byte>(Iv iv)
        {
            return iv.IvValue;
        }

        public bool Equals(Iv other)
        {
            return
                this.ivValue.Equals(other.ivValue) &&
                this.cipherSuiteInfo.Equals(other.cipherSuiteInfo);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            return obj is Iv && this.Equals((Iv)obj);
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiplication wrap on overflow instead of throwing. Multiplying
            // by 397 and then XOR-ing combines the slice hash with the suite hash, so values that
            // are Equal hash alike.
            unchecked
            {
                return ((this.ivValue.GetHashCode() * 397) ^ this.cipherSuiteInfo.GetHashCode());
            }
        }
    }

    /// <summary>
    /// Provides a value type containing a secret cryptographic key (such as a key for encrypting packets).
    /// </summary>
    internal struct Key : IEquatable<Key>
    {
        [ImmutableValue]
        private pririvia.ArraySlice<byte> keyValue;

        [ImmutableValue]
        private readonly CipherAlgorithmInfo algorithmInfo;

        /// <summary>
        /// False in default(Key). Only the constructor sets it, and both IsInitializationChecked
        /// and the implicit conversion depend on it.
        /// </summary>
        [ImmutableValue]
        private bool isInitialized;

        public Key(pririvia.ArraySlice<byte> keyValue, CipherAlgorithmInfo algorithmInfo)
        {
            // A slice shorter or longer than the cipher's KeyLength is rejected; for example, 16
            // bytes against a KeyLength of 32 throws ArgumentException.
            if (keyValue.Count != algorithmInfo.KeyLength)
            {
                throw new ArgumentException("key");
            }

            this.keyValue = keyValue;
            this.algorithmInfo = algorithmInfo;
            this.isInitialized = true;
        }

        public bool IsInitialized
        {
            get { return this.isInitialized; }
        }

        public pririvia.ArraySlice<byte> KeyValue
        {
            get { return this.keyValue; }
        }

        public CipherAlgorithmInfo AlgorithmInfo
        {
            get { return this.algorithmInfo; }
        }

        /// <summary>
        /// Despite its name, this returns nothing. It raises the uninitialized-object error for
        /// default(Key), and because it has no Conditional attribute, it runs in every build.
        /// </summary>
        public void IsInitializationChecked()
        {
            if (!this.IsInitialized)
            {
                DisposableObject.RaiseUninitializedObjectDisposeException<Key>();
            }
        }

        public static implicit operator pririvia.ArraySlice<byte>(Key key)
        {
            // Converting default(Key) to a slice fails here rather than silently producing an
            // empty key value.
            key.IsInitializationChecked();
            return key.KeyValue;
        }

        public bool Equals(Key other)
        {
            return
                this.keyValue.Equals(other.keyValue) &&
                this.algorithmInfo.Equals(other.algorithmInfo);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            return obj is Key && this.Equals((Key)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return ((this.keyValue.GetHashCode() * 397) ^ this.algorithmInfo.GetHashCode());
            }
        }
    }
}
