/*
 * Holds the settings a signature is made with: the hash, the MGF1 hash, the padding, the PSS salt
 * length and an optional context, all fixed at construction because every setter is private.
 * Create picks the padding from the key algorithm and runs Validate. CreateDefault builds an
 * unchecked record with no hash. ML-DSA gets a padding-only record that skips validation. Validate
 * applies the FIPS-only rules first and then asks the hashing library whether each hash is
 * supported.
 */
using System.Security.Cryptography;

namespace Rebex.Security.Cryptography
{
    /// <summary>
    /// Contains information about the algorithm(s) used by the key pair (e.g. hash algorithm and signature format), plus some
    /// other parameters.
    /// </summary>
    internal class SignatureParameters : ISignatureParameters
    {
        #region Fields

        private Rebex.Security.Certificates.SignatureHashAlgorithm hashAlgorithm;
        
        private Rebex.Security.Certificates.SignatureHashAlgorithm mgfHashAlgorithm;
        
        private SignaturePadding paddingScheme;

        private int saltLength;

        private byte[] context;

        #endregion

        #region Public methods

        /// <param name="hashAlgorithmId">Hash algorithm for EMSA1/PKCS#1 v1.5 signature formats; the first hash algorithm for PKCS#1 PSS format.</param>
        /// <param name="mgfHashAlgorithmId">Hash algorithm for the PKCS#1 PSS format mask generation function (MGF1).</param>
        /// <param name="paddingSchemeId">Signature padding scheme.</param>
        /// <param name="saltLengthValue">Specifies the salt length for the PKCS#1 PSS format.</param>
        public SignatureParameters(Rebex.Security.Certificates.SignatureHashAlgorithm hashAlgorithmId, Rebex.Security.Certificates.SignatureHashAlgorithm mgfHashAlgorithmId, SignaturePadding paddingSchemeId, int saltLengthValue)
        {
            HashAlgorithm = hashAlgorithmId;
            MgfHashAlgorithm = mgfHashAlgorithmId;

            paddingScheme = paddingSchemeId;
            SaltLength = saltLengthValue;
        }

        /// <summary>
        /// Used only for ML-DSA in Create. Both hashes are Unsupported and the salt is zero, and
        /// Create returns the record without calling Validate, so the Unsupported hash never
        /// reaches EnsureSupported.
        /// </summary>
        private SignatureParameters(SignaturePadding paddingSchemeId)
        {
            HashAlgorithm = Rebex.Security.Certificates.SignatureHashAlgorithm.Unsupported;
            MgfHashAlgorithm = Rebex.Security.Certificates.SignatureHashAlgorithm.Unsupported;

            PaddingScheme = paddingSchemeId;
            SaltLength = 0;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Hash algorithm
        /// </summary>
        public Rebex.Security.Certificates.SignatureHashAlgorithm HashAlgorithm
        {
            get { return hashAlgorithm; }

            private set { hashAlgorithm = value; }
        }

        /// <summary>
        /// Hash algorithm for the PKCS#1 PSS format mask generation function (MGF1).
        /// </summary>
        public Rebex.Security.Certificates.SignatureHashAlgorithm MgfHashAlgorithm
        {
            get { return mgfHashAlgorithm; }

            private set { mgfHashAlgorithm = value; }
        }

        /// <summary>
        /// True for PKCS#1 RSASSA-PSS signatures whose hash algorithm and mask generation function (MGF1) algorithm (specified by
        /// <see cref="HashAlgorithm"/> and <see cref="MgfHashAlgorithm"/>, respectively) are distinct.
        /// </summary>
        private bool HasMismatchedPssHashes
        {
            // Example: PSS with SHA-256 as the hash and SHA-1 for MGF1 gives true. PKCS#1 or no
            // padding always gives false, whatever the two hashes are.
            get { return PaddingScheme == SignaturePadding.Pss && HashAlgorithm != MgfHashAlgorithm; }
        }

        /// <summary>
        /// <c>true</c> if the hash algorithm is not allowed in FIPS-only mode, or for PKCS#1 RSASSA-PSS signatures whose hash algorithm
        /// and mask generation function (MGF1) algorithm are distinct. Otherwise, <c>false</c>.
        /// </summary>
        public bool IsNotFipsApproved
        {
            get
            {
                // Only these SHA-1 and SHA-2 values can count as approved, and then only if PSS
                // does not mix hashes. Every other value, including Unsupported and MD5SHA1,
                // returns true.
                switch (HashAlgorithm)
                {
                    case Rebex.Security.Certificates.SignatureHashAlgorithm.SHA1:
                    case Rebex.Security.Certificates.SignatureHashAlgorithm.SHA256:
                    case Rebex.Security.Certificates.SignatureHashAlgorithm.SHA384:
                    case Rebex.Security.Certificates.SignatureHashAlgorithm.SHA512:
                        return HasMismatchedPssHashes;
                }

                return true;
            }
        }

        /// <summary>
        /// Signature padding scheme
        /// </summary>
        public SignaturePadding PaddingScheme
        {
            get { return paddingScheme; }

            private set { paddingScheme = value; }
        }

        /// <summary>
        /// In PKCS#1 RSASSA-PSS signatures, salt length. Ignored in PKCS#1 v1.5 signatures.
        /// </summary>
        public int SaltLength
        {
            get { return saltLength; }

            private set { saltLength = value; }
        }

        /// <summary>
        /// Additional context data for algorithms that use context as a part of the signature process.
        /// </summary>
        public byte[] Context
        {
            get { return context; }

            private set { context = value; }
        }

        #endregion

        #region Factory methods and helpers

        /// <summary>
        /// Determines key information record for RSA and DSA algorithms with rigid set of predefined hash algorithms.
        /// </summary>
        public static SignatureParameters Create(Rebex.Security.Certificates.SignatureHashAlgorithm hashAlgorithmId, Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId keyAlgorithm)
        {
            SignaturePadding padding;
            switch (keyAlgorithm)
            {
                // RSA is the only algorithm given PKCS#1 v1.5 padding here. Any other algorithm
                // except ML-DSA falls through to no padding.
                case Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.RSA:
                    padding = SignaturePadding.Pkcs1;
                    break;
                case Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.MLDsa:
                    return new SignatureParameters(SignaturePadding.None);
                default:
                    padding = SignaturePadding.None;
                    break;
            }

            // Create never selects PSS, so the MGF1 hash stays Unsupported, the salt stays zero,
            // and the PSS checks in Validate are never reached from here.
            SignatureParameters result = new SignatureParameters(hashAlgorithmId, Rebex.Security.Certificates.SignatureHashAlgorithm.Unsupported, padding, 0);
            result.Validate(keyAlgorithm);
            
            return result;
        }

        /// <summary>
        /// Determines key information record for algorithms where signature settings lead to exact one implementation case (such as EdDSA).
        /// </summary>
        public static SignatureParameters CreateDefault(byte[] contextData = null)
        {
            // Skips Validate, so this returns a record even in FIPS-only mode, though its
            // IsNotFipsApproved is true. Context is set through the private setter, which the
            // initializer can reach inside this class, and stays null when no data is passed.
            return new SignatureParameters(Rebex.Security.Certificates.SignatureHashAlgorithm.Unsupported, Rebex.Security.Certificates.SignatureHashAlgorithm.Unsupported, SignaturePadding.None, 0) { Context = contextData };
        }

        internal void Validate(Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId keyAlgorithm)
        {
            // The FIPS flag is read once, so the approval check and the later PSS salt check both
            // see the same value.
            bool flag = Rebex.Security.Cryptography.CryptoHelper.UseFipsAlgorithmsOnly;

            // Example: in FIPS-only mode, PSS with SHA-256 and MGF1 SHA-1 fails with the mismatch
            // message. PKCS#1 with MD5SHA1 fails with the general message, because the mismatch
            // check needs PSS.
            if (flag && IsNotFipsApproved)
            {
                if (HasMismatchedPssHashes)
                {
                    throw new CryptographicException("RSA/PSS with mismatched hash algorithms is not supported in FIPS-only mode.");
                }

                throw new CryptographicException("RSA with " + AlgorithmNames.GetHashAlgorithmName(HashAlgorithm) + " is not supported in FIPS-only mode.");
            }

            // MD5SHA1 with PKCS#1 returns before EnsureSupported, so it skips the hashing support
            // check. In FIPS-only mode it has already thrown above, because it is not an approved
            // hash.
            if (HashAlgorithm == Rebex.Security.Certificates.SignatureHashAlgorithm.MD5SHA1 && PaddingScheme == SignaturePadding.Pkcs1)
            {
                return;
            }

            Rebex.Security.Cryptography.HashingAlgorithm.EnsureSupported(AlgorithmNames.GetHashingAlgorithmId(HashAlgorithm), false);

            if (PaddingScheme == SignaturePadding.Pss)
            {
                // For PSS the MGF1 hash is checked as well, so a PSS record with an Unsupported
                // MGF1 hash fails here.
                Rebex.Security.Cryptography.HashingAlgorithm.EnsureSupported(AlgorithmNames.GetHashingAlgorithmId(MgfHashAlgorithm), false);

                // Only in a FIPS-only mode that is not strict must the salt length equal the hash
                // size from GetHashSize. Outside FIPS-only mode, and in strict FIPS mode, any salt
                // length passes this check.
                if (flag && !Rebex.Security.Cryptography.CryptoHelper.IsStrictFipsMode && AlgorithmNames.GetHashSize(HashAlgorithm) != SaltLength)
                {
                    throw new CryptographicException("RSA/PSS with " + AlgorithmNames.GetHashAlgorithmName(hashAlgorithm) + " and salt length " + SaltLength + " is not supported in this environment.");
                }
            }
        }
        #endregion
    }
}
