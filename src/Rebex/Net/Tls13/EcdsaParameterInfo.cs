using System;
using Rebex.Security.Cryptography;

namespace Rebex.Net.Tls13
{
    internal class EcdsaParameterInfo : PublicKeyInfo
    {
        private readonly AsymmetricKeyAlgorithmId curveId;

        public EcdsaParameterInfo(
            AsymmetricKeyAlgorithmId curveId,
            pririvia.snefs<AsymmetricKeyAlgorithm> signKeyAlgorithm,
            pririvia.tzply<byte> rawPublicKey)
            : base(rawPublicKey)
        {
            this.curveId = curveId;
            SignKeyAlgorithm = signKeyAlgorithm;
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

        public override PublicKeyInfo Update(
            pririvia.tzply<byte> newPublicKey,
            KeyShareContext context,
            KeyShareOptions options
            )
        {
            if (newPublicKey.IsNull)
                throw new ArgumentException("Invalid newPublicKey", "newPublicKey");

            return new EcdsaParameterInfo(curveId, SignKeyAlgorithm, newPublicKey);
        }
    }
}
