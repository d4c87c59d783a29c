/*
 * Wraps an ECDsaCng or ECDiffieHellmanCng instance as a library key. At construction it reads the
 * key algorithm, curve OID and key size from the CNG algorithm name of the wrapped key. Keys come
 * from four places: hsria wraps an existing object, mnhsm creates a fresh key on P256, P384 or
 * P521, mtxaz imports PKCS#8 private key data and cqxkl imports encoded public key data. Signing
 * and verification run only through ECDsa with one accepted padding kind. An ECDH key turns a
 * peer's public key into a deriver with its own ECDiffieHellmanCng over the same CNG key. Public keys
 * are exported as EccPublicBlob data reshaped by xatbh.wmuks, and private keys as PKCS#8 when the
 * CNG export policy allows plaintext export.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace pririvia
{
    // asymmetric key for Elliptic Curve Digital Signature Algorithm (ECDSA) and
    // Elliptic Curve Diffie-Hellman (ECDH), implemented in .NET 4+ using ECDsaCng/ECDiffieHellmanCng
    internal class utvch : pqnwh, hcnuw
    {
        /// <summary>
        /// Set by the constructor according to which CNG type was wrapped, so it is always ECDsa or
        /// ECDH.
        /// </summary>
        private readonly AsymmetricKeyAlgorithmId keyAlgorithm;
        private readonly string algorithmName;

        /// <summary>
        /// The CNG key behind the wrapped object. It is exported by GetPrivateKeyInfo and passed to tmumd, and
        /// its Provider is reused when ergmi imports an ECDH peer key.
        /// </summary>
        private readonly CngKey key;
        private readonly CngAlgorithm cngAlgorithm;
        /// <summary>
        /// Curve OID parsed from the CNG algorithm name; GetPublicKeyInfo writes it into the public key
        /// record.
        /// </summary>
        private readonly string curveOid;
        /// <summary>
        /// Key size parsed from the CNG algorithm name; ergmi uses it to build the EccPublicBlob
        /// from a peer's public key.
        /// </summary>
        private readonly int keySize;

        /// <summary>
        /// Any other algorithm type gives null rather than an exception, and this includes ECDsa or
        /// ECDH implementations that are not the CNG classes.
        /// </summary>
        public static utvch hsria(AsymmetricAlgorithm asymmetricAlgorithm, bool ownsKey)
        {
            if (asymmetricAlgorithm is ECDsaCng)
            {
                return new utvch((ECDsaCng)asymmetricAlgorithm, ownsKey);
            }
            if (asymmetricAlgorithm is ECDiffieHellmanCng)
            {
                return new utvch((ECDiffieHellmanCng)asymmetricAlgorithm, ownsKey);
            }
            return null;
        }

        private utvch(ECDsaCng ecDsa, bool ownsKey)
            : base(ecDsa, ownsKey)
        {
            keyAlgorithm = AsymmetricKeyAlgorithmId.ECDsa;
            key = ecDsa.Key;
            cngAlgorithm = key.Algorithm;
            // Both constructors parse the key's CNG algorithm name, for example "ECDSA_P256" as
            // built by CreateKey. An unknown name throws here, so an unsupported curve fails when
            // the key is wrapped rather than when it is first used.
            ParseAlgorithm(cngAlgorithm.Algorithm, out algorithmName, out curveOid, out keySize);
        }

        private utvch(ECDiffieHellmanCng dh, bool ownsKey)
            : base(dh, ownsKey)
        {
            keyAlgorithm = AsymmetricKeyAlgorithmId.ECDH;
            key = dh.Key;
            cngAlgorithm = key.Algorithm;
            ParseAlgorithm(cngAlgorithm.Algorithm, out algorithmName, out curveOid, out keySize);
        }

        private static void ParseAlgorithm(string cngAlgorithmName, out string name, out string oid, out int size)
        {
            AsymmetricKeyAlgorithmId parsedAlgorithm;
            int otherSize, otherValue;
            HashingAlgorithmId parsedHash;
            // Only the name, the curve OID and the key size are kept; the other parsed values are
            // thrown away.
            if (!eodht.kbadu(cngAlgorithmName, out name, out parsedAlgorithm, out oid, out otherSize, out size, out otherValue, out parsedHash))
            {
                throw new CryptographicException("Unsupported CNG key algorithm: '" + cngAlgorithmName + "'.");
            }
        }

        /// <summary>
        /// Gets the asymmetric key algorithm <see cref="AsymmetricKeyAlgorithmId"/>.
        /// </summary>
        /// <value>
        /// The key algorithm.
        /// </value>
        public override AsymmetricKeyAlgorithmId AlgorithmId
        {
            get { return keyAlgorithm; }
        }

        /// <summary>
        /// Gets the key exchange algorithm name.
        /// </summary>
        public override string AlgorithmName
        {
            get { return algorithmName; }
        }

        /// <summary>
        /// Determines whether the <see cref="SignatureParameters"/> padding scheme is supported by this key.
        /// </summary>
        /// <param name="padding">The padding scheme to check.</param>
        /// <param name="isSigning">Indicates whether the key is used for signing.</param>
        /// <returns>
        ///         <c>true</c> if the specified padding scheme is supported; otherwise, <c>false</c>.
        /// </returns>
        public override bool apiiv(SignatureParameters padding, bool isSigning)
        {
            // For ECDsa keys only the padding kind SignaturePadding.None is accepted, and isSigning is not
            // consulted. ECDH keys defer to the base rule.
            if (msuiv is ECDsa)
            {
                return padding.PaddingScheme == SignaturePadding.None;
            }
            else
            {
                return base.apiiv(padding, isSigning);
            }
        }

        /// <summary>
        /// Signs the specified hashed data, using the specified padding scheme.
        /// </summary>
        /// <param name="hash">The hash of the data to be signed.</param>
        /// <param name="padding">The padding scheme to use.</param>
        /// <returns>
        /// The resulting signature.
        /// </returns>
        /// <exception cref="System.Security.Cryptography.CryptographicException">The padding scheme is not supported for this algorithm.</exception>
        public override byte[] SignHash(byte[] hash, SignatureParameters padding)
        {
            // ReSharper disable once SuspiciousTypeConversion.Global
            ECDsa ecdsa = msuiv as ECDsa;
            if (ecdsa != null)
            {
                // Any other padding throws rather than being ignored, which keeps SignHash consistent
                // with apiiv.
                if (padding.PaddingScheme != SignaturePadding.None)
                {
                    throw new CryptographicException("Padding scheme is not supported for this algorithm.");
                }
                // The hash is signed as given and no hashing happens here, so the caller must pass
                // a digest.
                return ecdsa.SignHash(hash);
            }
            return base.SignHash(hash, padding);
        }

        /// <summary>
        /// Verifies the specified signature.
        /// </summary>
        /// <param name="hash">The hash of the data to be verified.</param>
        /// <param name="signature">The signature.</param>
        /// <param name="padding">The padding scheme used when signing.</param>
        /// <returns>
        ///   <c>true</c> if the specified signature is valid; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="System.Security.Cryptography.CryptographicException">The padding scheme is not supported for this algorithm.</exception>
        public override bool VerifyHash(byte[] hash, byte[] signature, SignatureParameters padding)
        {
            // ReSharper disable once SuspiciousTypeConversion.Global
            ECDsa ecdsa = msuiv as ECDsa;
            if (ecdsa != null)
            {
                // Uses the same padding rule as SignHash, so a signature from SignHash verifies only
                // when the same padding kind is passed.
                if (padding.PaddingScheme != SignaturePadding.None)
                {
                    throw new CryptographicException("Padding scheme is not supported for this algorithm.");
                }
                return ecdsa.VerifyHash(hash, signature);
            }
            return base.VerifyHash(hash, signature, padding);
        }

        /// <exception cref="System.Security.Cryptography.CryptographicException">Not supported for this key algorithm.</exception>
        public virtual KeyMaterialDeriver ergmi(byte[] keyX509data)
        {
            // ReSharper disable once SuspiciousTypeConversion.Global
            ECDiffieHellmanCng dh = msuiv as ECDiffieHellmanCng;
            // Only an ECDiffieHellmanCng can derive key material; an ECDsa key falls through to
            // the exception below.
            if (dh != null)
            {
                // The peer's X.509 key data is converted to an ECDH EccPublicBlob using this key's
                // own size, and it is imported into the same CNG provider as the local key.
                CngKey otherPublicKey = CngKey.Import(xatbh.ujrjg(keyX509data, qweuo.kzfgw, keySize, false), CngKeyBlobFormat.EccPublicBlob, key.Provider);
                // The deriver receives its own ECDiffieHellmanCng over this key together with the
                // imported peer key, and it disposes both when it is disposed.
                return new EcdhKeyMaterialDeriver(new ECDiffieHellmanCng(key), otherPublicKey);
            }
            throw new CryptographicException("Not supported for this key algorithm.");
        }

        /// <summary>
        /// Gets the public key info.
        /// </summary>
        /// <returns>
        /// Public key record.
        /// </returns>
        public override PublicKeyInfo GetPublicKeyInfo()
        {
            // Reads the key from the algorithm object rather than from the key field. It stays
            // null when msuiv is neither CNG type, which sends the call to the base
            // implementation.
            CngKey publicKey = null;
            ECDsaCng ecdsaCng = msuiv as ECDsaCng;
            if (ecdsaCng != null)
            {
                publicKey = ecdsaCng.Key;
            }
            ECDiffieHellmanCng dhCng = msuiv as ECDiffieHellmanCng;
            if (dhCng != null)
            {
                publicKey = dhCng.Key;
            }
            if (publicKey != null)
            {
                // CNG exports the public point as an EccPublicBlob, and xatbh.wmuks converts it
                // into the encoded form stored in the record.
                byte[] keyData = xatbh.wmuks(publicKey.Export(CngKeyBlobFormat.EccPublicBlob), false);
                // The algorithm identifier pairs the fixed OID with the curve OID, so the record
                // names the curve as well as the key type.
                return new PublicKeyInfo(AlgorithmIdentifier.Create((ObjectIdentifier)"1.2.840.10045.2.1", (ObjectIdentifier)curveOid), keyData);
            }
            return base.GetPublicKeyInfo();
        }

        // https://msdn.microsoft.com/en-us/library/e8f0b5ck%28v=vs.110%29.aspx
        // Export(ECCPRIVATEBLOB) requires KeyExportPolicies.AllowPlaintextExport
        public override PrivateKeyInfo GetPrivateKeyInfo(bool flag)
        {
            CngKey privateKey = key;
            if (privateKey != null)
            {
                // This check runs before Export so that a key without plaintext export raises this
                // message. Keys made by CreateKey always pass it.
                if ((privateKey.ExportPolicy & CngExportPolicies.AllowPlaintextExport) == 0)
                {
                    throw new CryptographicException("Private key is not exportable.");
                }
                // The PKCS#8 blob from CNG is decoded into a PrivateKeyInfo, which is then tagged
                // with this key's ECDsa or ECDH algorithm. The flag argument is not used on this
                // path.
                byte[] keyData = privateKey.Export(CngKeyBlobFormat.Pkcs8PrivateBlob);
                PrivateKeyInfo info = new PrivateKeyInfo();
                info.btwho(keyData, null);
                info.dlqwu(keyAlgorithm);
                return info;
            }
            return base.GetPrivateKeyInfo(flag);
        }

        /// <summary>
        /// Delegates to tmumd, passing the CNG key.
        /// </summary>
        public override CspParameters GetCapiParameters()
        {
            return tmumd(key);
        }

        /// <summary>
        /// Maps one of three curve OIDs to a CNG curve suffix and creates a new owned key. For
        /// example, ECDH with "1.3.132.0.34" gives the suffix P384 and a key created as
        /// "ECDH_P384".
        /// </summary>
        public static utvch mnhsm(AsymmetricKeyAlgorithmId algorithm, string curveOid)
        {
            string curveAlgorithmName;
            switch (curveOid)
            {
                case "1.2.840.10045.3.1.7":
                    curveAlgorithmName = "P256";
                    break;
                case "1.3.132.0.34":
                    curveAlgorithmName = "P384";
                    break;
                case "1.3.132.0.35":
                    curveAlgorithmName = "P521";
                    break;
                default:
                    // An unknown curve returns null before the algorithm is checked. A known curve
                    // paired with an algorithm other than ECDsa or ECDH throws.
                    return null;
            }

            switch (algorithm)
            {
                case AsymmetricKeyAlgorithmId.ECDsa:
                    return new utvch(new ECDsaCng(CreateKey("ECDSA_" + curveAlgorithmName)), true);
                case AsymmetricKeyAlgorithmId.ECDH:
                    return new utvch(new ECDiffieHellmanCng(CreateKey("ECDH_" + curveAlgorithmName)), true);
                default:
                    throw new CryptographicException("Unsupported key algorithm.");
            }
        }

        // usage - https://msdn.microsoft.com/en-us/library/hh974350%28v=vs.110%29.aspx
        // list of algorithm names https://msdn.microsoft.com/en-us/library/windows/desktop/bb540810.aspx
        private static CngKey CreateKey(string algorithmName)
        {
            // Setting both flags lets a key made here pass the plaintext-export check in GetPrivateKeyInfo.
            CngKeyCreationParameters parameters = new CngKeyCreationParameters();
            // allow PKCS#8 export of generated keys via Export(CngKeyBlobFormat.Pkcs8PrivateBlob)
            parameters.ExportPolicy = CngExportPolicies.AllowPlaintextExport | CngExportPolicies.AllowExport;
            // A null key name makes CNG create an ephemeral key that is not stored in a key
            // container.
            return CngKey.Create(new CngAlgorithm(algorithmName), null, parameters);
        }

        /// <exception cref="System.Security.Cryptography.CryptographicException">Unsupported key algorithm.</exception>
        public static utvch mtxaz(AsymmetricKeyAlgorithmId algorithm, PrivateKeyInfo pki)
        {
            // Both branches import the same PKCS#8 data; only the wrapper type decides whether the
            // key serves ECDsa or ECDH. Any other algorithm yields null.
            switch (algorithm)
            {
                case AsymmetricKeyAlgorithmId.ECDsa:
                    return new utvch(new ECDsaCng(ImportPrivateKey(pki)), true);
                case AsymmetricKeyAlgorithmId.ECDH:
                    return new utvch(new ECDiffieHellmanCng(ImportPrivateKey(pki)), true);
                default: return null;
            }
        }

        /// <exception cref="System.Security.Cryptography.CryptographicException">Unsupported key algorithm.</exception>
        public static utvch cqxkl(AsymmetricKeyAlgorithmId algorithm, int keySize, PublicKeyInfo pki)
        {
            switch (algorithm)
            {
                case AsymmetricKeyAlgorithmId.ECDsa:
                    // The key type passed to the blob conversion matches the wrapper: prwgi for
                    // ECDsa and kzfgw for ECDH. The keySize argument is passed through unchanged,
                    // and any other algorithm yields null.
                    return new utvch(new ECDsaCng(ImportPublicKey(pki, qweuo.prwgi, keySize)), true);
                case AsymmetricKeyAlgorithmId.ECDH:
                    return new utvch(new ECDiffieHellmanCng(ImportPublicKey(pki, qweuo.kzfgw, keySize)), true);
                default: return null;
            }
        }

        private static CngKey ImportPrivateKey(PrivateKeyInfo pki)
        {
            // The PrivateKeyInfo is re-encoded and imported without naming a provider, so CNG uses
            // its default provider.
            return CngKey.Import(pki.Encode(), CngKeyBlobFormat.Pkcs8PrivateBlob);
        }

        private static CngKey ImportPublicKey(PublicKeyInfo pki, qweuo keyType, int keySize)
        {
            // Public keys also go to the default provider, whereas ergmi imports the peer key into
            // the local key's provider.
            return CngKey.Import(xatbh.ujrjg(pki.ToBytes(), keyType, keySize, false), CngKeyBlobFormat.EccPublicBlob);
        }

        // https://msdn.microsoft.com/en-us/library/wys45z86.aspx
        private class EcdhKeyMaterialDeriver : KeyMaterialDeriver
        {
            /// <summary>
            /// An ECDiffieHellmanCng object over the wrapping key's CNG key, so the settings written
            /// by DeriveKeyMaterial remain on it after the call.
            /// </summary>
            private readonly ECDiffieHellmanCng dh;
            private readonly CngKey otherPublicKey;

            /// <summary>
            /// Both arguments are required, and bkdzm disposes both of them.
            /// </summary>
            public EcdhKeyMaterialDeriver(ECDiffieHellmanCng dh, CngKey otherPublicKey)
            {
                if (dh == null)
                {
                    throw new ArgumentNullException("dh");
                }
                if (otherPublicKey == null)
                {
                    throw new ArgumentNullException("otherPublicKey");
                }
                this.dh = dh;
                this.otherPublicKey = otherPublicKey;
            }

            /// <exception cref="System.NotSupportedException">Key derivation function not supported.</exception>
            public override byte[] DeriveKeyMaterial(KeyDerivationParameters parameters)
            {
                if (parameters == null)
                {
                    throw new ArgumentNullException("parameters");
                }
                // The name of the hash enum member is used as the CNG hash algorithm name; the
                // default enum value sets the property to null.
                dh.HashAlgorithm = parameters.HashAlgorithm != default(HashingAlgorithmId) ? new CngAlgorithm(parameters.HashAlgorithm.ToString()) : null;
                dh.HmacKey = parameters.HmacKey;
                // Only the names "HASH" and "HMAC" are mapped. Any other name throws
                // NotSupportedException after the hash algorithm and HMAC key have already been
                // written to dh.
                switch (parameters.KeyDerivationFunction)
                {
                    case "HASH":
                        dh.KeyDerivationFunction = ECDiffieHellmanKeyDerivationFunction.Hash;
                        break;
                    case "HMAC":
                        dh.KeyDerivationFunction = ECDiffieHellmanKeyDerivationFunction.Hmac;
                        break;
                    default:
                        throw new NotSupportedException("Key derivation function not supported.");
                }
                // The label and the secret prefix and suffix are overwritten on every call, so
                // values from an earlier call never carry over.
                dh.Label = parameters.txzip;
                dh.SecretAppend = parameters.SecretAppend;
                dh.SecretPrepend = parameters.SecretPrepend;

                // The shared secret with the peer key is processed with the hash or HMAC settings
                // above, and the result is returned.
                return dh.DeriveKeyMaterial(otherPublicKey);
            }

            /// <summary>
            /// Calls the base bkdzm first, then releases dh and the peer key, but only when
            /// disposing is true.
            /// </summary>
            internal override void bkdzm(bool disposing)
            {
                base.bkdzm(disposing);
                if (disposing)
                {
                    dh.Dispose();
                    otherPublicKey.Dispose();
                }
            }
        }
    }
}
