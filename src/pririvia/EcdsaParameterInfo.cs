/*
 * Wraps a raw public key together with a fixed algorithm ID and an optional signing algorithm.
 * Deriving a key for a named group keeps both and swaps in only the new key bytes.
 */
using PublicKeyInfo = pririvia.AsymmetricKeyPair;
using KeyShareContext = pririvia.NamedGroup;
using KeyShareOptions = pririvia.ConnectionEnd;
using System;
using Rebex.Security.Cryptography;

namespace pririvia
{
    internal class EcdsaParameterInfo : PublicKeyInfo
    {
        /// <summary>
        /// Set once in the constructor and copied unchanged into every instance derived by
        /// GenerateForNamedGroup.
        /// </summary>
        private readonly AsymmetricKeyAlgorithmId curveId;

        public EcdsaParameterInfo(
            AsymmetricKeyAlgorithmId curveId,
            pririvia.Optional<AsymmetricKeyAlgorithm> signKeyAlgorithm,
            pririvia.ArraySlice<byte> rawPublicKey)
            : base(rawPublicKey)
        {
            this.curveId = curveId;
            Algorithm = signKeyAlgorithm;
        }

        /// <summary>
        /// Gets the asymmetric key algorithm ID.
        /// </summary>
        public AsymmetricKeyAlgorithmId PublicKeyInfoId
        {
            get
            {
                return curveId;
            }
        }

        public override PublicKeyInfo GenerateForNamedGroup(
            pririvia.ArraySlice<byte> newPublicKey,
            KeyShareContext context,
            KeyShareOptions options
            )
        {
            // A null slice is rejected here, so no derived instance is built around missing key
            // bytes.
            if (newPublicKey.IsNull)
                throw new ArgumentException("Invalid newPublicKey", "newPublicKey");

            return new EcdsaParameterInfo(curveId, Algorithm, newPublicKey);
        }
    }
}
