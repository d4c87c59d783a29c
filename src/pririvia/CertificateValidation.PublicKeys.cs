/*
 * Wraps a certificate's public key and an optional private key behind one object that encrypts,
 * decrypts, signs, verifies and exports key info. For RSA keys, each operation first asks whether
 * the wrapped key can handle the parameters itself. If it can't, the key is exported and
 * re-imported into another provider, chosen by the string the exported key info reports, and that
 * provider is cached in one of four fields. MD5SHA1 signatures and verifications with PaddingScheme equal
 * to SignaturePadding.Pkcs1 go to a separate legacy provider. When IsNotFipsApproved is set, the provider is RSAManaged,
 * unless FIPS-only mode is on. Dispose releases the wrapped keys and all cached providers.
 */
using Rebex.Net;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;

namespace pririvia
{
    /// <summary>
    /// Combines a public key algorithm with an optional private key algorithm
    /// and uses a more capable implementation where one is needed (e.g. MD5SHA1).
    /// </summary>
    /// <remarks>
    /// For RSA keys, operations the current implementation cannot handle are delegated to
    /// a provider the key is transferred to; otherwise the current public or private key implementation is used.
    /// </remarks>
    internal sealed class ypnfr : IAsymmetricKeyInternal, ISignerInternal, yjhbj, IKeyInfoProviderInternal, IDisposable
    {
        // A public key.
        private readonly IAsymmetricKeyInternal publicKeyAlgorithm;

        // A key algorithm identifier.
        private readonly AsymmetricKeyAlgorithmId keyAlgorithmIdentifier;

        // A private key (optional).
        private readonly AsymmetricKeyBase privateKeyAlgorithm;

        /// <summary>
        /// Cache for the public key provider built by GetPublicKeyAlgorithm. It holds either an
        /// RSAManaged copy or one from imujt.pbhdq.
        /// </summary>
        private IAsymmetricKeyInternal managedAlgorithm;
        /// <summary>
        /// Cache for the private key provider built by GetPrivateKeyAlgorithm, with the same two
        /// possible kinds as managedAlgorithm.
        /// </summary>
        private IAsymmetricKeyInternal systemAlgorithm;
        /// <summary>
        /// Cache for the legacy private key provider, used only for MD5SHA1 signing.
        /// </summary>
        private IAsymmetricKeyInternal systemAlgorithmLegacy;
        /// <summary>
        /// Cache for the legacy public key provider, used only for MD5SHA1 verification.
        /// </summary>
        private IAsymmetricKeyInternal systemAlgorithmLegacyPublic;
        /// <summary>
        /// Makes repeated Dispose calls do nothing.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// The public key is required, but the private key may be null. In that case every private
        /// key operation throws through EnsurePrivateKey.
        /// </summary>
        public ypnfr(IAsymmetricKeyInternal publicKeyAlgorithm, AsymmetricKeyBase privateKeyAlgorithm)
        {
            CryptoHelper.RecordUnsafeAlgorithmUse("CertificateKeyAlgorithm");
            if (publicKeyAlgorithm == null)
                throw new ArgumentNullException("publicKeyAlgorithm");

            this.publicKeyAlgorithm = publicKeyAlgorithm;
            // Every broker method compares this identifier to Rsa, so keys of any other type are
            // never transferred and always use their own implementation.
            this.keyAlgorithmIdentifier = publicKeyAlgorithm.AlgorithmId;
            this.privateKeyAlgorithm = privateKeyAlgorithm;
        }

        /// <summary>
        /// Must run before the broker methods for private operations, because GetDecryptionProvider
        /// and GetSigningProvider call privateKeyAlgorithm without a null check.
        /// </summary>
        private void EnsurePrivateKey()
        {
            if (privateKeyAlgorithm == null)
                throw new CryptographicException("Private key not available.");
        }

        public string AlgorithmName => publicKeyAlgorithm.AlgorithmName;
        public int KeySize => publicKeyAlgorithm.KeySize;
        public AsymmetricKeyAlgorithmId AlgorithmId => keyAlgorithmIdentifier;


        #region yjhbj

        /// <summary>
        /// Accepts every parameter set. An unsupported case only fails when the operation itself
        /// runs.
        /// </summary>
        bool yjhbj.rutke(ucuop parameters) => true;

        /// <summary>
        /// Tries the broker provider first and then the wrapped public key. It throws only when
        /// neither is available.
        /// </summary>
        byte[] yjhbj.xruzr(byte[] input, ucuop parameters)
        {
            // prefer public key algorithm
            var provider = GetEncryptionProvider(parameters);

            if (provider is null)
            {
                provider = publicKeyAlgorithm as yjhbj;
                if (provider is null)
                    throw new CryptographicException(@"Not supported for this key algorithm.");
            }

            return provider.xruzr(input, parameters);
        }

        byte[] yjhbj.Decrypt(byte[] input, ucuop parameters)
        {
            EnsurePrivateKey();

            // prefer key algorithm
            var provider = GetDecryptionProvider(parameters);
            // A null provider means the key is not RSA, the private key prefers to handle the
            // parameters itself, or no transfer was possible.
            if (provider != null)
                return provider.Decrypt(input, parameters);

            return privateKeyAlgorithm.Decrypt(input, parameters);
        }
        #endregion

        #region ISignerInternal
        bool ISignerInternal.obvtf(SignatureParameters parameters) => true;
        byte[] ISignerInternal.SignHash(byte[] hash, SignatureParameters parameters)
        {
            EnsurePrivateKey();

            // prefer key algorithm
            var provider = GetSigningProvider(parameters);
            if (provider != null)
                return provider.SignHash(hash, parameters);

            return privateKeyAlgorithm.SignHash(hash, parameters);
        }

        /// <summary>
        /// Verification resolves its provider like encryption does: broker first, then the wrapped
        /// public key.
        /// </summary>
        bool ISignerInternal.VerifyHash(byte[] hash, byte[] signature, SignatureParameters parameters)
        {
            // prefer public key algorithm
            var provider = GetVerificationProvider(parameters);
            if (provider is null)
            {
                provider = publicKeyAlgorithm as ISignerInternal;
                if (provider is null)
                    throw new CryptographicException(@"Not supported for this key algorithm.");
            }

            return provider.VerifyHash(hash, signature, parameters);
        }
        #endregion

        #region IKeyInfoProviderInternal

        /// <summary>
        /// Public key info is only ever taken from the wrapped public key, never from a cached
        /// provider.
        /// </summary>
        Rebex.Security.Cryptography.Pkcs.PublicKeyInfo IKeyInfoProviderInternal.GetPublicKeyInfo()
        {
            // prefer public key algorithm
            if (publicKeyAlgorithm is IKeyInfoProviderInternal pki)
                return pki.GetPublicKeyInfo();

            throw new CryptographicException(@"Not supported for this key algorithm.");
        }

        Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo IKeyInfoProviderInternal.GetPrivateKeyInfo(bool allowUnsafeExport)
        {
            EnsurePrivateKey();

            // prefer our private key implementation (may have included unsupported bits, like RSA MD5SHA1)
            return privateKeyAlgorithm.GetPrivateKeyInfo(allowUnsafeExport);
        }


        /// <summary>
        /// CSP parameters come straight from the private key; this throws when there is none.
        /// </summary>
        System.Security.Cryptography.CspParameters IKeyInfoProviderInternal.GetCapiParameters()
        {
            EnsurePrivateKey();

            return privateKeyAlgorithm.GetCapiParameters();
        }
        #endregion

        #region var broker

        /// <summary>
        /// Returns null for non-RSA keys or when CanDecrypt reports that the private key prefers these
        /// parameters. Otherwise the result may still be null, under FIPS-only mode or with no
        /// factory, and the caller then falls back to the private key.
        /// </summary>
        private yjhbj GetDecryptionProvider(ucuop parameters)
        {
            // only pure RSA = AsymmetricKeyAlgorithmId.Rsa
            if (keyAlgorithmIdentifier != AsymmetricKeyAlgorithmId.Rsa)
                return null;

            // if private key algorithm prefers RSA encode hash, use it
            if (privateKeyAlgorithm.CanDecrypt(parameters, true))
                return null;

            return GetPrivateKeyAlgorithm(parameters) as yjhbj;
        }

        private ISignerInternal GetSigningProvider(SignatureParameters parameters)
        {
            if (keyAlgorithmIdentifier != AsymmetricKeyAlgorithmId.Rsa)
                return null;

            // if private key algorithm prefers hash encode, use it
            if (privateKeyAlgorithm.apiiv(parameters, true))
                return null;

            // For MD5SHA1, only PaddingScheme equal to SignaturePadding.Pkcs1 selects the legacy provider. Any other
            // value returns null and leaves signing to the private key.
            if (parameters.HashAlgorithm == SignatureHashAlgorithm.MD5SHA1)
            {
                if (parameters.PaddingScheme != SignaturePadding.Pkcs1)
                    return null;
                return GetLegacyPrivateKeyAlgorithm() as ISignerInternal;
            }

            return GetPrivateKeyAlgorithm(parameters) as ISignerInternal;
        }

        /// <summary>
        /// Exports the private key as PrivateKeyInfo, with unsafe export allowed whenever
        /// CryptoHelper.IsStrictFipsMode is false, and wraps any export failure. The string from rpqxd selects
        /// the factory. A null factory yields null, which callers store, so the next call tries the
        /// transfer again.
        /// </summary>
        private static IAsymmetricKeyInternal TransferPrivateKey(AsymmetricKeyBase source, Func<string, IAsymmetricKeyAlgorithmAdapterInternal> getFactory, string providerKind)
        {
            PrivateKeyInfo pki;
            try
            {
                bool unsafeKeyExport = !CryptoHelper.IsStrictFipsMode;
                pki = source.GetPrivateKeyInfo(unsafeKeyExport);
            }
            catch (Exception ex)
            {
                throw new CryptographicException("Unable to transfer private key to a " + providerKind + " provider.", ex);
            }

            string cult = pki.rpqxd();
            IAsymmetricKeyAlgorithmAdapterInternal f = getFactory(cult);
            if (f is null)
            {
                return null;
            }

            return f.FromPrivateKeyInfo(pki);
        }

        /// <summary>
        /// Example: a first call without IsNotFipsApproved caches a pbhdq provider. A second call with IsNotFipsApproved
        /// disposes it and caches an RSAManaged copy. A third call without IsNotFipsApproved then returns that
        /// RSAManaged copy, because any cached value is reused.
        /// </summary>
        private IAsymmetricKeyInternal GetPrivateKeyAlgorithm(ISignatureParameters parameters)
        {
            // fast path for repeated attempts to tranfer my private key
            IAsymmetricKeyInternal alg = systemAlgorithm;

            if (parameters.IsNotFipsApproved)
            {
                if (CryptoHelper.UseFipsAlgorithmsOnly)
                    return null;

                if (alg is RSAManaged)
                    return alg;

                alg = TransferPrivateKey(privateKeyAlgorithm, RSAManaged.CreateAdapterOrNull, "managed");
                // The replaced provider is disposed before the field is overwritten, so the only
                // reference to it is not lost.
                if (systemAlgorithm is IDisposable d)
                    d.Dispose();
                systemAlgorithm = alg;
            }
            else
            if (alg is null)
            {
                alg = TransferPrivateKey(privateKeyAlgorithm, imujt.pbhdq, "more capable");
                systemAlgorithm = alg;
            }

            return alg;
        }

        /// <summary>
        /// Transfers at most once per successful result. A null result is retried on the next call.
        /// </summary>
        private IAsymmetricKeyInternal GetLegacyPrivateKeyAlgorithm()
        {
            IAsymmetricKeyInternal alg = systemAlgorithmLegacy;

            if (alg is null)
            {
                alg = TransferPrivateKey(privateKeyAlgorithm, imujt.euszw, "legacy");
                systemAlgorithmLegacy = alg;
            }

            return alg;
        }

        /// <summary>
        /// Returns null when the wrapped public key's own obvtf accepts the parameters. The MD5SHA1
        /// rule is the same one used for signing.
        /// </summary>
        private ISignerInternal GetVerificationProvider(SignatureParameters parameters)
        {
            if (keyAlgorithmIdentifier != AsymmetricKeyAlgorithmId.Rsa)
                return null;

            // prefer public key algorithm capable of encode hash
            if (publicKeyAlgorithm is ISignerInternal pai && pai.obvtf(parameters))
                return null;

            if (parameters.HashAlgorithm == SignatureHashAlgorithm.MD5SHA1)
            {
                if (parameters.PaddingScheme != SignaturePadding.Pkcs1)
                    return null;
                return GetLegacyPublicKeyAlgorithm() as ISignerInternal;
            }

            return GetPublicKeyAlgorithm(parameters) as ISignerInternal;
        }

        /// <summary>
        /// Besides requiring RSA and the public key declining the parameters, this also requires
        /// panab to equal lofqj.ururl. In every other case the public key is used directly.
        /// </summary>
        private yjhbj GetEncryptionProvider(ucuop parameters)
        {
            // only pure RSA = AsymmetricKeyAlgorithmId.Rsa
            if (keyAlgorithmIdentifier != AsymmetricKeyAlgorithmId.Rsa)
                return null;

            // prefer public key algorithm capable of encode hash
            if (publicKeyAlgorithm is yjhbj pay && pay.rutke(parameters))
                return null;

            if (parameters.panab != EncryptionPaddingScheme.Oaep)
                return null;

            return GetPublicKeyAlgorithm(parameters) as yjhbj;
        }

        /// <summary>
        /// Unlike TransferPrivateKey, this also throws when the source does not implement IKeyInfoProviderInternal or
        /// returns no info, and the caught exception, if any, becomes the inner exception. The
        /// factory is chosen by ssqqg.
        /// </summary>
        private static IAsymmetricKeyInternal TransferPublicKey(IAsymmetricKeyInternal source, Func<string, IAsymmetricKeyAlgorithmAdapterInternal> getFactory, string providerKind)
        {
            PublicKeyInfo pki = null;
            Exception ex = null;
            try
            {
                if (source is IKeyInfoProviderInternal pkpi)
                {
                    pki = pkpi.GetPublicKeyInfo();
                }
            }
            catch (Exception cex)
            {
                ex = cex;
            }

            if (pki is null)
            {
                throw new CryptographicException("Unable to transfer public key to a " + providerKind + " provider.", ex);
            }

            string cult = pki.ssqqg();
            IAsymmetricKeyAlgorithmAdapterInternal f = getFactory(cult);
            if (f is null)
            {
                return null;
            }

            return f.FromPublicKeyInfo(pki);
        }

        /// <summary>
        /// Mirrors GetPrivateKeyAlgorithm for the public key, including FIPS-only mode returning
        /// null and disposing a replaced cached provider.
        /// </summary>
        private IAsymmetricKeyInternal GetPublicKeyAlgorithm(ISignatureParameters parameters)
        {
            // fast path for repeated attempts to tranfer public key
            IAsymmetricKeyInternal alg = managedAlgorithm;

            if (parameters.IsNotFipsApproved)
            {
                if (CryptoHelper.UseFipsAlgorithmsOnly)
                    return null;

                if (alg is RSAManaged)
                    return alg;

                alg = TransferPublicKey(publicKeyAlgorithm, RSAManaged.CreateAdapterOrNull, "managed");
                if (managedAlgorithm is IDisposable d)
                    d.Dispose();
                managedAlgorithm = alg;
            }
            else
            if (alg is null)
            {
                alg = TransferPublicKey(publicKeyAlgorithm, imujt.pbhdq, "more capable");
                managedAlgorithm = alg;
            }

            return alg;
        }

        private IAsymmetricKeyInternal GetLegacyPublicKeyAlgorithm()
        {
            IAsymmetricKeyInternal alg = systemAlgorithmLegacyPublic;

            if (alg is null)
            {
                alg = TransferPublicKey(publicKeyAlgorithm, imujt.euszw, "legacy");
                systemAlgorithmLegacyPublic = alg;
            }

            return alg;
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Passes both constructor keys and all four caches to ArgumentChecks.mczso, so the wrapper is
        /// treated as owning the keys it was given.
        /// </summary>
        public void Dispose()
        {
            if (disposed)
                return;
            disposed = true;

            ArgumentChecks.mczso(privateKeyAlgorithm);
            ArgumentChecks.mczso(publicKeyAlgorithm);
            ArgumentChecks.mczso(systemAlgorithm);
            ArgumentChecks.mczso(managedAlgorithm);
            ArgumentChecks.mczso(systemAlgorithmLegacy);
            ArgumentChecks.mczso(systemAlgorithmLegacyPublic);
        }
        #endregion
    }
}
