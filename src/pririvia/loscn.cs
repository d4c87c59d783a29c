/*
 * Exposes a Windows NCrypt ML-DSA key through the base wpnil handle wrapper. The constructor reads
 * the key's parameter set, builds the algorithm id from it, and rejects any id with no known key
 * size. Public key export wraps the exported blob into PublicKeyInfo. Verification and data
 * signing go to base methods, while signing a precomputed hash always throws.
 */
using Rebex;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;
using System;
using System.Runtime.Versioning;
using System.Security;

namespace pririvia
{
    /// <summary>
    /// Implements MLDSA via Windows NCrypt.
    /// </summary>
    [SecuritySafeCritical]
    [tjodl("windows")]
    internal class loscn
        : wpnil,
            IAsymmetricKeyInternal,
            IKeyInfoProviderInternal,
            lfgif
    {
        private readonly string mlDsaParameterSet;
        private readonly string keyGenerationAlgorithmId;
        private readonly int keySizeBits;

        public loscn(IntPtr proceessHandle, IntPtr keyHandle, Func<System.Security.Cryptography.CspParameters> getCspParameters, bool isPrivateKey) :
           base(AsymmetricKeyAlgorithmId.MLDsa, proceessHandle, keyHandle, getCspParameters, isPrivateKey)
        {
            // The parameter set name is joined to the "mldsa" prefix. For example, a set named
            // "44" gives "mldsa44", which is then used for key size lookup, AlgorithmName and the exported
            // algorithm identifier.
            this.mlDsaParameterSet = this.xrwxl("ParameterSetName");
            this.keyGenerationAlgorithmId = "mldsa" + this.mlDsaParameterSet;
            this.keySizeBits = eodht.vusfp(this.keyGenerationAlgorithmId);
            // A zero size from eodht.vusfp means the id is not recognised.
            if (this.keySizeBits == 0)
                throw new System.Security.Cryptography.CryptographicException("Unsupported parameter set.");
        }

        public string AlgorithmName => this.keyGenerationAlgorithmId;

        public int KeySize => this.keySizeBits;

        public override Rebex.Security.Cryptography.Pkcs.PublicKeyInfo GetPublicKeyInfo()
        {
            this.gxiiz();

            // The exported public blob is wrapped by fhhzj.phwvp together with the parameter set
            // name, then paired with the algorithm identifier built from the same id.
            var keyBlob = this.vvvdo(true, "PQDSAPUBLICBLOB", null, 2048);
            var keyData = fhhzj.phwvp(0x4B505344, this.mlDsaParameterSet, keyBlob);
            return new Rebex.Security.Cryptography.Pkcs.PublicKeyInfo(AlgorithmIdentifier.FromAlgorithmName(this.keyGenerationAlgorithmId), keyData);
        }

        public byte[] vykhh(byte[] data, SignatureParameters parameters)
        {
            return base.hflmr(data, parameters);
        }

        /// <summary>
        /// Signing a hash is not supported by this implementation.
        /// </summary>
        public override byte[] SignHash(byte[] hash, SignatureParameters parameters)
        {
            // Callers must sign the data itself through vykhh.
            throw new NotSupportedException();
        }

        public bool tzrdt(byte[] hash, byte[] signature, SignatureParameters parameters)
        {
            return this.mbmyp(hash, signature, parameters);
        }
    }
}
