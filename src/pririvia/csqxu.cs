namespace pririvia
{
    /// <summary>
    /// Handles BCRYPT_ECCKEY_BLOB key format.
    /// </summary>
    internal class csqxu :
        global::pririvia.vsuhi,
        global::pririvia.zwbbw,
        global::pririvia.ewwmx
    {
        private readonly global::pririvia.lafhq algorithmName;

        [global::pririvia.ommug]
        private global::pririvia.orzbz keyMagic;

        /// <summary>
        /// Initializes the key blob type manager.
        /// </summary>
        /// <param name="complexName">ECC key algorithm name.</param>
        /// <param name="magic">Key magic constants.</param>
        public csqxu(
            global::pririvia.lafhq complexName,
            global::pririvia.orzbz magic)
        {
            if (complexName == null)
            {
                throw new global::System.ArgumentNullException("complexName");
            }
            this.keyMagic = magic;
            this.algorithmName = complexName;
        }

        /// <summary>
        /// Decodes a BCRYPT_ECCKEY_BLOB or BCRYPT_ECCPRIVATE_BLOB key blob to a PrivateKeyInfo structure.
        /// </summary>
        public global::Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo bqizp(
            byte[] keyBlob)
        {
            if (keyBlob == null)
            {
                throw new global::System.ArgumentNullException("keyBlob");
            }

            global::Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId algorithmId = this.algorithmName.kxoim;

            if (algorithmId != global::Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDsa && algorithmId != global::Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDH)
            {
                throw new global::System.Security.Cryptography.CryptographicException("Unexpected key type.");
            }

            global::Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier algorithmIdentifier = global::pririvia.eodht.hmzgz(this.algorithmName.pdkbt);

            byte[] privateKey, publicKey;

            if (algorithmIdentifier.Oid.Value == "1.3.101.110")
            {
                // Curve25519 (published per RFC 8410)
                global::pririvia.xatbh.gavum(keyBlob, out privateKey, out publicKey);

                return new global::Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo(algorithmIdentifier, privateKey, publicKey, algorithmId);
            }

            // expecting BCRYPT_ECC_PRIVATE_BLOB

            // convert to crypto API blob
            byte[] blob = global::pririvia.xatbh.kxwfn(keyBlob);

            // wrap into a PrivateKeyInfo structure
            blob = global::pririvia.wmcoa.vfulv(blob, this.algorithmName.pdkbt);

            return new global::Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo(algorithmIdentifier, blob, null, algorithmId);
        }

        /// <summary>
        /// Encodes the PrivateKeyInfo structure to BCRYPT_ECCPRIVATE_BLOB or BCRYPT_ECCKEY_BLOB format.
        /// </summary>
        public byte[] loscr(
            global::Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo privateKeyInfo)
        {
            if (privateKeyInfo == null)
            {
                throw new global::System.ArgumentNullException("privateKeyInfo");
            }

            byte[] keyData = privateKeyInfo.GetRawPrivateKey();

            // determine algorithm identifier and make sure we support this curve type
            global::pririvia.qweuo curve = global::pririvia.xatbh.iklgp(this.algorithmName.ahklf);

            int magic = this.keyMagic.ijuyn;

            if (privateKeyInfo.KeyAlgorithm.Oid.Value == "1.3.101.110")
            {
                // Curve25519 (published per RFC 8410)

                // get inner package
                byte[] innerKey = privateKeyInfo.ejred();

                return global::pririvia.xatbh.wgnqx(keyData, innerKey, curve, magic);
            }

            return global::pririvia.xatbh.hrpkx(keyData, curve, magic);
        }

        /// <summary>
        /// Decodes a BCRYPT_ECCPUBLIC_BLOB key blob to a PublicKeyInfo structure.
        /// </summary>
        public global::Rebex.Security.Cryptography.Pkcs.PublicKeyInfo dbfsf(
            byte[] keyBlob)
        {
            if (keyBlob == null)
            {
                throw new global::System.ArgumentNullException("keyBlob");
            }

            // Curve25519 (published per RFC 8410)
            global::Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier algorithmIdentifier = global::pririvia.eodht.hmzgz(this.algorithmName.pdkbt);
            bool isCurve25519 = algorithmIdentifier.Oid.Value == "1.3.101.110";

            // DER encode
            byte[] encoded = global::pririvia.xatbh.wmuks(keyBlob, isCurve25519);

            return new global::Rebex.Security.Cryptography.Pkcs.PublicKeyInfo(algorithmIdentifier, encoded);
        }

        /// <summary>
        /// Encodes the public key of PublicKeyInfo structure to BCRYPT_ECCPUBLIC_BLOB format.
        /// </summary>
        public byte[] wgdrn(
            global::Rebex.Security.Cryptography.Pkcs.PublicKeyInfo publicKeyInfo)
        {
            if (publicKeyInfo == null)
            {
                throw new global::System.ArgumentNullException("publicKeyInfo");
            }

            // Curve25519 (published per RFC 8410)
            bool isCurve25519 = publicKeyInfo.KeyAlgorithm.Oid.Value == "1.3.101.110";

            // determine algorithm identifier and make sure we support this curve type
            global::pririvia.qweuo curve = global::pririvia.xatbh.obuzm(this.algorithmName.ahklf);

            int magic = this.keyMagic.ijuyn;

            byte[] publicKey = publicKeyInfo.ToBytes();

            return global::pririvia.xatbh.ujrjg(publicKey, curve, magic, isCurve25519);
        }
    }
}
