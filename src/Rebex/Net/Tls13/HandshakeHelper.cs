/*
 * Builds and checks the certificate and CertificateVerify parts of a TLS 1.3 handshake.
 * CreateCertificateChain turns outgoing chains into certificate entries, and
 * CreateCertificateMessage wraps them; TryCreateCertificateChain parses incoming entries back into
 * a CertificateChain. Signing and verifying both prepend a role-dependent context prefix to the
 * transcript hash. Both pick the scheme from the certificate's key OID through
 * GetCertificateAlgorithms and derive hash and padding settings through CreateSignatureParameters.
 * Most public instance methods first call EnsureNotDisposed, and the certificate-selection and
 * verification hooks throw unless a derived class overrides them.
 */
using CertificateType = pririvia.vqcoy;
using Tls13AlertDescription = pririvia.Tls13AlertDescription;
using Tls13AlertLevel = pririvia.Tls13AlertLevel;
using Tls13Alert = pririvia.Tls13Alert;
using BidirSignatureAlgorithm = pririvia.TlsSignatureSchemeID;
using TransportRole = pririvia.ConnectionEnd;
using ChainModes = pririvia.nsrvw;
using TlsCertificate = pririvia.CertificateEntry;
using TlsCertificateMessage = pririvia.hvhzr;
using TlsCertificateVerifyMessage = pririvia.qiibd;
using TlsClientHello = pririvia.bnhng;
using System;
using System.Collections.Generic;
using System.Linq;
using Rebex.Net.Tls13;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;

namespace Rebex.Net.Tls13
{
    /// <summary>
    /// Provides a default implementation of <see cref="IHandshakeHelper"/> which abstracts signature and certificate handling for the TLS handshake.
    /// </summary>
    internal class HandshakeHelper : IHandshakeHelper, ICertificateHelper, IDisposable
    {
        private const string NoSignatureSpecified = "No signature specified.";
        private const string NoTranscriptHashSpecified = "No transcript hash specified.";
        private const string NoAssociatedPrivateKey = "The certificate has no associated private key.";
        private const string UnknownKeyAlgorithm = "The certificate has unknown key algorithm.";
        private const string CannotParseCertificateChain = "Cannot parse specified certificate chain.";
        private const string SpecificImplementationRequired = "Specific implementation required.";

        private const string NoCommonSignatureAlgorithmForCertificateVerify =
            "Server and client have no common signature algorithm for CertificateVerify.";

        /// <summary>
        /// Dispose sets this after the Dispose(bool) hook returns; EnsureNotDisposed reads it.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// IsSignatureAlgorithmSupported tests membership in this list, so the order of the entries
        /// does not affect that check.
        /// </summary>
        private static readonly BidirSignatureAlgorithm[] OrderedByTrustSignatureAlgorithms = new[]
        {
            BidirSignatureAlgorithm.ECDSA_SECP256R1_SHA256,
            BidirSignatureAlgorithm.ECDSA_SECP384R1_SHA384,
            BidirSignatureAlgorithm.ECDSA_SECP521R1_SHA512,
            BidirSignatureAlgorithm.ECDSA_BRAINPOOLP256R1TLS13_SHA256,
            BidirSignatureAlgorithm.ECDSA_BRAINPOOLP384R1TLS13_SHA384,
            BidirSignatureAlgorithm.ECDSA_BRAINPOOLP512R1TLS13_SHA512,
            BidirSignatureAlgorithm.RSA_PSS_RSAE_SHA256,
            BidirSignatureAlgorithm.RSA_PSS_RSAE_SHA384,
            BidirSignatureAlgorithm.RSA_PSS_RSAE_SHA512,
            BidirSignatureAlgorithm.RSA_PSS_PSS_SHA256,
            BidirSignatureAlgorithm.RSA_PSS_PSS_SHA384,
            BidirSignatureAlgorithm.RSA_PSS_PSS_SHA512,
            BidirSignatureAlgorithm.ED25519,
            BidirSignatureAlgorithm.ED448,
            BidirSignatureAlgorithm.MLDSA44,
            BidirSignatureAlgorithm.MLDSA65,
            BidirSignatureAlgorithm.MLDSA87,
        };

        /// <summary>
        /// These are the signing schemes for an rsaEncryption key: the three RSA-PSS RSAE variants,
        /// ordered by hash size. Because Intersect keeps this order, it is also the preference
        /// order CreateHashSignDigitally uses for RSA keys.
        /// </summary>
        private static readonly BidirSignatureAlgorithm[] RsaSignatureAlgorithms =
        {
            BidirSignatureAlgorithm.RSA_PSS_RSAE_SHA256, BidirSignatureAlgorithm.RSA_PSS_RSAE_SHA384,
            BidirSignatureAlgorithm.RSA_PSS_RSAE_SHA512
        };

        private static readonly BidirSignatureAlgorithm[] RsaPssSignatureAlgorithms =
        {
            BidirSignatureAlgorithm.RSA_PSS_PSS_SHA256, BidirSignatureAlgorithm.RSA_PSS_PSS_SHA384,
            BidirSignatureAlgorithm.RSA_PSS_PSS_SHA512
        };

        /// <summary>
        /// Each EC curve has exactly one scheme, because a TLS 1.3 ECDSA scheme fixes both the
        /// curve and the hash. GetCertificateAlgorithms returns these shared arrays directly.
        /// </summary>
        private static readonly BidirSignatureAlgorithm[] Secp256r1KeySignatureAlgorithms = new[]
            { BidirSignatureAlgorithm.ECDSA_SECP256R1_SHA256 };

        private static readonly BidirSignatureAlgorithm[] Secp384r1KeySignatureAlgorithms = new[]
            { BidirSignatureAlgorithm.ECDSA_SECP384R1_SHA384 };

        private static readonly BidirSignatureAlgorithm[] Secp521r1KeySignatureAlgorithms = new[]
            { BidirSignatureAlgorithm.ECDSA_SECP521R1_SHA512 };

        private static readonly BidirSignatureAlgorithm[] BrainpoolP256r1KeySignatureAlgorithms = new[]
            { BidirSignatureAlgorithm.ECDSA_BRAINPOOLP256R1TLS13_SHA256 };

        private static readonly BidirSignatureAlgorithm[] BrainpoolP384r1KeySignatureAlgorithms = new[]
            { BidirSignatureAlgorithm.ECDSA_BRAINPOOLP384R1TLS13_SHA384 };

        private static readonly BidirSignatureAlgorithm[] BrainpoolP512r1KeySignatureAlgorithms = new[]
            { BidirSignatureAlgorithm.ECDSA_BRAINPOOLP512R1TLS13_SHA512 };

        private static readonly BidirSignatureAlgorithm[] Ed25519SignatureAlgorithms = new[]
            { BidirSignatureAlgorithm.ED25519 };

        private static readonly BidirSignatureAlgorithm[] MlDsa44SignatureAlgorithms = new[]
            { BidirSignatureAlgorithm.MLDSA44 };

        private static readonly BidirSignatureAlgorithm[] MlDsa65SignatureAlgorithms = new[]
            { BidirSignatureAlgorithm.MLDSA65 };

        private static readonly BidirSignatureAlgorithm[] MlDsa87SignatureAlgorithms = new[]
            { BidirSignatureAlgorithm.MLDSA87 };

        /// <summary>
        /// This zero-length result is for keys that match no scheme. Like every array
        /// GetCertificateAlgorithms returns, it is a shared static instance, so callers must not
        /// write into it.
        /// </summary>
        public static readonly BidirSignatureAlgorithm[] EmptySignatureAlgorithms =
            new BidirSignatureAlgorithm[0];

        // 64 spaces followed by "TLS 1.3, server CertificateVerify" and a zero byte.
        private static readonly byte[] ServerCertVerifyMessage = new byte[]
        {
            32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32,
            32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32,
            32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32,
            32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32,
            84, 76, 83, 32, 49, 46, 51, 44, 32, 115, 101, 114, 118, 101, 114, 32,
            67, 101, 114, 116, 105, 102, 105, 99, 97, 116, 101, 86, 101, 114, 105, 102,
            121, 0
        };

        // 64 spaces followed by "TLS 1.3, client CertificateVerify" and a zero byte.
        private static readonly byte[] ClientCertVerifyMessage = new byte[]
        {
            32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32,
            32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32,
            32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32,
            32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32,
            84, 76, 83, 32, 49, 46, 51, 44, 32, 99, 108, 105, 101, 110, 116, 32,
            67, 101, 114, 116, 105, 102, 105, 99, 97, 116, 101, 86, 101, 114, 105, 102,
            121, 0
        };

        /// <summary>
        /// The Client and Server roles are accepted. A Client sender may pass any request context,
        /// a Server sender must pass a null slice, and any other role value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public virtual TlsCertificateMessage CreateCertificateMessage(CertificateChain certificateChain,
            ChainModes chainMode, TransportRole senderRole, pririvia.ArraySlice<byte> certificateRequestContext)
        {
            this.EnsureNotDisposed();

            if (senderRole != TransportRole.Client)
            {
                if (senderRole == TransportRole.Server)
                {
                    if (!certificateRequestContext.IsNull)
                        throw new ArgumentException("certificateRequestContext");
                }
                else
                {
                    throw new ArgumentOutOfRangeException("role");
                }
            }

            // CreateCertificateChain handles the null and leaf checks and the trimming; the
            // message receives a Clone of the resulting slice.
            var certificates = this.CreateCertificateChain(certificateChain, chainMode);
            return new TlsCertificateMessage(certificateRequestContext, certificates.Clone());
        }

        /// <summary>
        /// Converts the first chainLength certificates of the chain, in chain order, into X.509
        /// entries. chainMode decides how many are taken, and an unknown mode throws.
        /// </summary>
        public virtual pririvia.ArraySlice<TlsCertificate> CreateCertificateChain(CertificateChain chain, ChainModes chainMode)
        {
            this.EnsureNotDisposed();

            if (chain == null)
            {
                throw new ArgumentNullException("chain");
            }

            // Every mode needs a leaf; a chain without one fails before any conversion starts.
            if (chain.LeafCertificate == null)
            {
                throw new Tls13SemanticException("Chain doesn't contain Leaf certificate.");
            }

            int chainLength;

            switch (chainMode)
            {
                case ChainModes.SkipRootIfNotUniqueForPublicKey:
                    // When a root is present, the last entry is dropped but at least one is kept.
                    // For example, 3 certificates give 2, and a 1-certificate chain gives Max(1,
                    // 0) = 1. Without a root, the whole chain is sent.
                    chainLength = chain.RootCertificate == null ? chain.Count : Math.Max(1, chain.Count - 1);
                    break;
                case ChainModes.JustLeaf:
                    // Only chain[0] is converted.
                    chainLength = 1;
                    break;
                case ChainModes.FullChain:
                    chainLength = chain.Count;
                    break;
                case ChainModes.FullChainWithRootCertificateIfSupported:
                    // Unlike FullChain, this mode throws when the chain has no root rather than
                    // sending what it has.
                    if (chain.RootCertificate == null)
                    {
                        throw new Tls13SemanticException("Chain doesn't contain Root certificate.");
                    }

                    chainLength = chain.Count;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("chainMode");
            }

            // Entries are taken from index 0 upward, so any trimming removes certificates from the
            // end of the chain.
            var certs = new TlsCertificate[chainLength];

            for (int i = 0; i < chainLength; i++)
            {
                var tlsCert = ConvertCertificate(chain[i]);

                certs[i] = tlsCert;
            }

            return certs;
        }

        public virtual pririvia.ArraySlice<TlsCertificate> CreateCertificateChain(CertificateChain chain)
        {
            return this.CreateCertificateChain(chain, ChainModes.FullChain);
        }

        /// <summary>
        /// Signs the transcript hash for a CertificateVerify message with the certificate's private
        /// key. The scheme is the first entry in the certificate's own scheme list that the peer
        /// also offers.
        /// </summary>
        public virtual TlsCertificateVerifyMessage CreateHashSignDigitally(Certificate key, IEnumerable<BidirSignatureAlgorithm> peerAlgorithms,
            pririvia.ArraySlice<byte> transcriptHash, TransportRole senderRole)
        {
            this.EnsureNotDisposed();

            if (key == null)
            {
                throw new ArgumentNullException("cert");
            }

            // A null transcript hash and a certificate without a private key both throw a semantic
            // exception before any scheme is chosen.
            if (transcriptHash.IsNull)
            {
                throw new Tls13SemanticException(NoTranscriptHashSpecified);
            }

            if (!key.HasPrivateKey())
            {
                throw new Tls13SemanticException(NoAssociatedPrivateKey);
            }

            // With isSigner true, an unknown or RSASSA-PSS key throws a handshake failure instead
            // of yielding an empty list.
            var signatureAlgorithms = GetCertificateAlgorithms(key, true);

            var commonAlgorithms = signatureAlgorithms.Intersect(peerAlgorithms);
            // Intersect keeps the order of its first sequence, so the certificate's list decides
            // the choice. For example, an RSA key whose peer offers RSA_PSS_RSAE_SHA512 and
            // RSA_PSS_RSAE_SHA384 gets SHA384. An empty intersection makes FirstOrDefault return
            // the enum's default value.
            var selectedSignatureAlgorithm = commonAlgorithms.FirstOrDefault();

            // This branch is taken for an empty intersection. That includes an EC key on an
            // unlisted curve, whose scheme list is empty.
            if (selectedSignatureAlgorithm == default(BidirSignatureAlgorithm))
            {
                throw new Tls13SemanticException(NoCommonSignatureAlgorithmForCertificateVerify);
            }

            byte[] paddingArray;

            // The sender role picks the context prefix. The signed buffer is that prefix followed
            // by the transcript hash bytes.
            switch (senderRole)
            {
                case TransportRole.Client: paddingArray = ClientCertVerifyMessage; break;
                case TransportRole.Server: paddingArray = ServerCertVerifyMessage; break;
                default: throw new ArgumentOutOfRangeException("role");
            }

            // The copy takes only Count bytes starting at Offset, so a slice into a larger buffer
            // contributes just its own bytes.
            var transcriptHashToSign = new byte[paddingArray.Length + transcriptHash.Count];
            Buffer.BlockCopy(paddingArray, 0, transcriptHashToSign, 0, paddingArray.Length);
            Buffer.BlockCopy(transcriptHash.Array, transcriptHash.Offset, transcriptHashToSign,
                paddingArray.Length, transcriptHash.Count);

            // The hash and padding settings come from the chosen scheme, not from the certificate.
            var parameters = CreateSignatureParameters(selectedSignatureAlgorithm);

            return new TlsCertificateVerifyMessage(selectedSignatureAlgorithm,
                key.SignMessage(transcriptHashToSign, parameters));
        }

        /// <summary>
        /// Parses received entries into a CertificateChain in the order they arrive. A null slice
        /// gives None, while an empty slice gives an empty chain rather than None.
        /// </summary>
        public virtual pririvia.Optional<CertificateChain> TryCreateCertificateChain(pririvia.ArraySlice<TlsCertificate> tlsCertificates)
        {
            this.EnsureNotDisposed();

            if (tlsCertificates.IsNull)
            {
                return pririvia.Optional<CertificateChain>.None;
            }

            var chain = new CertificateChain();

            using (var certEnumerator = tlsCertificates.GetEnumerator())
            {
                while (certEnumerator.MoveNext())
                {
                    TlsCertificate certItem = certEnumerator.Current;

                    switch (certItem.CertificateType)
                    {
                        case CertificateType.X509:
                            // If any single certificate throws CertificateException while parsing,
                            // the whole chain is discarded and None is returned. Any other
                            // exception becomes a syntax exception that wraps the cause.
                            try
                            {
                                var certificate = new Certificate(certItem.Certificate.ToArray());
                                chain.Add(certificate);
                            }
                            catch (CertificateException)
                            {
                                return pririvia.Optional<CertificateChain>.None;
                            }
                            catch (Exception ex)
                            {
                                throw new Tls13SyntaxException(CannotParseCertificateChain, ex);
                            }

                            break;
                        // A raw public key entry ends the handshake with a fatal
                        // UnsupportedCertificate alert instead of being skipped.
                        case CertificateType.RawPublicKey:
                            throw CreateHandshakeException("Raw public key format is not supported.",
                                Tls13AlertDescription.UnsupportedCertificate);
                        // An entry type other than X509 or RawPublicKey throws
                        // ArgumentOutOfRangeException.
                        default:
                            throw new ArgumentOutOfRangeException("CertificateEntry.Type");
                    }
                }
            }

            return chain;
        }

        /// <summary>
        /// Verifies a CertificateVerify signature over the context prefix followed by the
        /// transcript hash. It returns false without verifying when the certificate's key cannot
        /// use the stated scheme.
        /// </summary>
        public virtual bool TryVerifyHashSignedDigitally(Certificate key, pririvia.ArraySlice<byte> signedData,
            BidirSignatureAlgorithm signatureAlgorithm, pririvia.ArraySlice<byte> transcriptHash, TransportRole senderRole)
        {
            this.EnsureNotDisposed();

            if (key == null)
            {
                throw new ArgumentNullException("cert");
            }

            // Missing signature data or a missing transcript hash throws rather than returning
            // false.
            if (signedData.IsNull)
            {
                throw new Tls13SemanticException(NoSignatureSpecified);
            }

            if (transcriptHash.IsNull)
            {
                throw new Tls13SemanticException(NoTranscriptHashSpecified);
            }

            // can peer certificate be used to verify HashSignDigitally data
            var certificatePublicKeyAlgorithms = GetCertificateAlgorithms(key, false);

            // With isSigner false, unknown and RSASSA-PSS keys give an empty list, so such a
            // certificate leads to false here instead of an exception.
            if (!certificatePublicKeyAlgorithms.Any((a) => a == signatureAlgorithm))
            {
                return false;
            }

            byte[] paddingArray;

            // The prefix mapping is the reverse of the one in CreateHashSignDigitally: Client
            // selects the server prefix, and Server selects the client prefix. So a signature made
            // there with role Server is checked here with role Client.
            switch (senderRole)
            {
                case TransportRole.Client: paddingArray = ServerCertVerifyMessage; break;
                case TransportRole.Server: paddingArray = ClientCertVerifyMessage; break;
                default: throw new ArgumentOutOfRangeException("role");
            }

            var transcriptHashToSign = new byte[paddingArray.Length + transcriptHash.Count];
            Buffer.BlockCopy(paddingArray, 0, transcriptHashToSign, 0, paddingArray.Length);
            Buffer.BlockCopy(transcriptHash.Array, transcriptHash.Offset, transcriptHashToSign,
                paddingArray.Length, transcriptHash.Count);

            // The hash and padding come from the scheme the peer named, which the check above has
            // already matched against the key.
            var parameters = CreateSignatureParameters(signatureAlgorithm);

            return key.VerifyMessage(transcriptHashToSign, signedData.ToArray(), parameters);
        }

        /// <summary>
        /// This hook and the next three throw InvalidOperationException after the disposal check. A
        /// derived class must override any of them that it uses.
        /// </summary>
        public virtual pririvia.Optional<CertificateChain> TryCreateCertificates(pririvia.ArraySlice<DistinguishedName> distinguishedNames)
        {
            this.EnsureNotDisposed();

            throw new InvalidOperationException(SpecificImplementationRequired);
        }

        public virtual pririvia.Optional<CertificateChain> TrySelectClientCertificate(pririvia.ArraySlice<CertificateChain> candidates,
            pririvia.ArraySlice<BidirSignatureAlgorithm> issuers, pririvia.ArraySlice<BidirSignatureAlgorithm> clientSignatureAlgorithms)
        {
            this.EnsureNotDisposed();

            throw new InvalidOperationException(SpecificImplementationRequired);
        }

        public virtual TlsCertificateAcceptance VerifyServerCertificate(CertificateChain cert, TlsClientHello clientHello)
        {
            this.EnsureNotDisposed();

            throw new InvalidOperationException(SpecificImplementationRequired);
        }

        public virtual pririvia.ArraySlice<DistinguishedName> GetIssuers(TlsClientHello hello)
        {
            this.EnsureNotDisposed();

            throw new InvalidOperationException(SpecificImplementationRequired);
        }

        public virtual bool IsSignatureAlgorithmSupported(BidirSignatureAlgorithm algorithm)
        {
            // There is no disposal check here; the answer depends only on the static list.
            return OrderedByTrustSignatureAlgorithms.Any(a => a == algorithm);
        }

        /// <summary>
        /// Determines whether the leaf certificate of the chain can be used with the specified signature algorithm
        /// </summary>
        public virtual bool IsSignatureAlgorithmInCertificateChain(CertificateChain certificateChain,
            BidirSignatureAlgorithm algorithm)
        {
            // Uses signer mode, so a leaf with an unknown or RSASSA-PSS key throws a handshake
            // failure instead of returning false.
            return GetCertificateAlgorithms(certificateChain.LeafCertificate, true)
                .Any(signatureAlgorithms => signatureAlgorithms == algorithm);
        }

        /// <summary>
        /// Repeated calls return early, so the Dispose(bool) hook runs at most once. The flag is
        /// set only after the hook returns, so a hook that throws leaves the object not marked as
        /// disposed.
        /// </summary>
        public void Dispose()
        {
            if (this.disposed)
            {
                return;
            }

            this.Dispose(true);

            this.disposed = true;
        }

        /// <summary>
        /// This is an override point for derived classes; the base class has nothing to release.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        protected void EnsureNotDisposed()
        {
            if (this.disposed)
            {
                // Every guarded public method ends here once Dispose has completed.
                pririvia.ThrowHelper.ThrowObjectDisposed(this.GetType());
            }
        }

        /// <summary>
        /// Returns Pkcs for the listed ECDSA and RSA schemes and Raw for Ed25519 and ML-DSA. ED448
        /// throws a handshake failure, and any unlisted value throws ArgumentOutOfRangeException.
        /// </summary>
        private static SignatureFormat GetSignatureFormat(BidirSignatureAlgorithm algorithm)
        {
            switch (algorithm)
            {
                case BidirSignatureAlgorithm.RSA_PKCS1_SHA1:
                case BidirSignatureAlgorithm.ECDSA_SHA1:
                case BidirSignatureAlgorithm.RSA_PKCS1_SHA256:
                case BidirSignatureAlgorithm.ECDSA_SECP256R1_SHA256:
                case BidirSignatureAlgorithm.RSA_PKCS1_SHA384:
                case BidirSignatureAlgorithm.ECDSA_SECP384R1_SHA384:
                case BidirSignatureAlgorithm.RSA_PKCS1_SHA512:
                case BidirSignatureAlgorithm.ECDSA_SECP521R1_SHA512:
                case BidirSignatureAlgorithm.RSA_PSS_RSAE_SHA256:
                case BidirSignatureAlgorithm.RSA_PSS_RSAE_SHA384:
                case BidirSignatureAlgorithm.RSA_PSS_RSAE_SHA512:
                case BidirSignatureAlgorithm.RSA_PSS_PSS_SHA256:
                case BidirSignatureAlgorithm.RSA_PSS_PSS_SHA384:
                case BidirSignatureAlgorithm.RSA_PSS_PSS_SHA512:
                case BidirSignatureAlgorithm.ECDSA_BRAINPOOLP256R1TLS13_SHA256:
                case BidirSignatureAlgorithm.ECDSA_BRAINPOOLP384R1TLS13_SHA384:
                case BidirSignatureAlgorithm.ECDSA_BRAINPOOLP512R1TLS13_SHA512:
                    return SignatureFormat.Pkcs;
                case BidirSignatureAlgorithm.ED25519:
                case BidirSignatureAlgorithm.MLDSA44:
                case BidirSignatureAlgorithm.MLDSA65:
                case BidirSignatureAlgorithm.MLDSA87:
                    return SignatureFormat.Raw;
                case BidirSignatureAlgorithm.ED448:
                    throw CreateHandshakeFailure("ED448 algorithm is not supported.");
                default:
                    throw new ArgumentOutOfRangeException("algorithm");
            }
        }

        /// <summary>
        /// The signature settings of the scheme: its hash, RSA-PSS with a salt as long as the hash (RFC 8446, 4.2.3), or no padding;
        /// ML-DSA, which has no hash, signs the message whole.
        /// </summary>
        private static SignatureParameters CreateSignatureParameters(BidirSignatureAlgorithm algorithm)
        {
            // For example, RSA_PSS_RSAE_SHA384 maps to SHA384 and to Pss, so the parameters use
            // SHA384 for both hash arguments, Pss padding and 48. ECDSA_SECP256R1_SHA256 gives
            // SHA256, no padding and 0.
            switch (GetHashAlgorithmId(algorithm))
            {
                case HashingAlgorithmId.SHA1: return CreateSignatureParameters(algorithm, SignatureHashAlgorithm.SHA1, 20);
                case HashingAlgorithmId.SHA256: return CreateSignatureParameters(algorithm, SignatureHashAlgorithm.SHA256, 32);
                case HashingAlgorithmId.SHA384: return CreateSignatureParameters(algorithm, SignatureHashAlgorithm.SHA384, 48);
                case HashingAlgorithmId.SHA512: return CreateSignatureParameters(algorithm, SignatureHashAlgorithm.SHA512, 64);
                // Any scheme whose hash id matches none of the four cases above gets these ML-DSA
                // settings.
                default: return SignatureParameters.Create(SignatureHashAlgorithm.Unsupported, AsymmetricKeyAlgorithmId.MLDsa);
            }
        }

        private static SignatureParameters CreateSignatureParameters(BidirSignatureAlgorithm algorithm, SignatureHashAlgorithm hash, int hashLength)
        {
            // Every scheme that does not map to Pss gets no padding, an Unsupported second hash
            // and a length of zero.
            if (GetPaddingScheme(algorithm) == SignaturePaddingScheme.Pss)
            {
                return new SignatureParameters(hash, hash, SignaturePadding.Pss, hashLength);
            }

            return new SignatureParameters(hash, SignatureHashAlgorithm.Unsupported, SignaturePadding.None, 0);
        }

        private static SignaturePaddingScheme GetPaddingScheme(BidirSignatureAlgorithm algorithm)
        {
            switch (algorithm)
            {
                case BidirSignatureAlgorithm.RSA_PKCS1_SHA1:
                case BidirSignatureAlgorithm.RSA_PKCS1_SHA256:
                case BidirSignatureAlgorithm.RSA_PKCS1_SHA384:
                case BidirSignatureAlgorithm.RSA_PKCS1_SHA512:
                    return SignaturePaddingScheme.Pss;
                case BidirSignatureAlgorithm.ECDSA_SHA1:
                case BidirSignatureAlgorithm.ECDSA_SECP256R1_SHA256:
                case BidirSignatureAlgorithm.ECDSA_SECP384R1_SHA384:
                case BidirSignatureAlgorithm.ECDSA_SECP521R1_SHA512:
                case BidirSignatureAlgorithm.ED25519:
                case BidirSignatureAlgorithm.ECDSA_BRAINPOOLP256R1TLS13_SHA256:
                case BidirSignatureAlgorithm.ECDSA_BRAINPOOLP384R1TLS13_SHA384:
                case BidirSignatureAlgorithm.ECDSA_BRAINPOOLP512R1TLS13_SHA512:
                case BidirSignatureAlgorithm.MLDSA44:
                case BidirSignatureAlgorithm.MLDSA65:
                case BidirSignatureAlgorithm.MLDSA87:
                    // ECDSA, EdDSA and ML-DSA schemes map to Default, which
                    // CreateSignatureParameters turns into no padding.
                    return SignaturePaddingScheme.Default;
                case BidirSignatureAlgorithm.ED448:
                    throw CreateHandshakeFailure("ED448 algorithm is not supported.");
                case BidirSignatureAlgorithm.RSA_PSS_RSAE_SHA256:
                case BidirSignatureAlgorithm.RSA_PSS_RSAE_SHA384:
                case BidirSignatureAlgorithm.RSA_PSS_RSAE_SHA512:
                case BidirSignatureAlgorithm.RSA_PSS_PSS_SHA256:
                case BidirSignatureAlgorithm.RSA_PSS_PSS_SHA384:
                case BidirSignatureAlgorithm.RSA_PSS_PSS_SHA512:
                    return SignaturePaddingScheme.Pss;
                default:
                    throw new ArgumentOutOfRangeException("algorithm");
            }
        }

        private static HashingAlgorithmId GetHashAlgorithmId(BidirSignatureAlgorithm algorithm)
        {
            switch (algorithm)
            {
                case BidirSignatureAlgorithm.RSA_PKCS1_SHA1:
                case BidirSignatureAlgorithm.ECDSA_SHA1:
                    return HashingAlgorithmId.SHA1;
                case BidirSignatureAlgorithm.RSA_PKCS1_SHA256:
                case BidirSignatureAlgorithm.ECDSA_SECP256R1_SHA256:
                case BidirSignatureAlgorithm.RSA_PSS_RSAE_SHA256:
                case BidirSignatureAlgorithm.RSA_PSS_PSS_SHA256:
                case BidirSignatureAlgorithm.ECDSA_BRAINPOOLP256R1TLS13_SHA256:
                    return HashingAlgorithmId.SHA256;
                case BidirSignatureAlgorithm.RSA_PKCS1_SHA384:
                case BidirSignatureAlgorithm.ECDSA_SECP384R1_SHA384:
                case BidirSignatureAlgorithm.RSA_PSS_RSAE_SHA384:
                case BidirSignatureAlgorithm.RSA_PSS_PSS_SHA384:
                case BidirSignatureAlgorithm.ECDSA_BRAINPOOLP384R1TLS13_SHA384:
                    return HashingAlgorithmId.SHA384;
                case BidirSignatureAlgorithm.RSA_PKCS1_SHA512:
                case BidirSignatureAlgorithm.ECDSA_SECP521R1_SHA512:
                case BidirSignatureAlgorithm.RSA_PSS_RSAE_SHA512:
                case BidirSignatureAlgorithm.RSA_PSS_PSS_SHA512:
                case BidirSignatureAlgorithm.ECDSA_BRAINPOOLP512R1TLS13_SHA512:
                    return HashingAlgorithmId.SHA512;
                case BidirSignatureAlgorithm.ED25519:
                    // Ed25519 maps to SHA512, so its signature parameters carry SHA512 with no
                    // padding.
                    return HashingAlgorithmId.SHA512;
                case BidirSignatureAlgorithm.MLDSA44:
                case BidirSignatureAlgorithm.MLDSA65:
                case BidirSignatureAlgorithm.MLDSA87:
                    // ML-DSA has no separate hash, so it returns the enum's default value instead
                    // of a named hash.
                    return default(HashingAlgorithmId);
                case BidirSignatureAlgorithm.ED448:
                    throw CreateHandshakeFailure("ED448 algorithm is not supported.");
                default:
                    throw new ArgumentOutOfRangeException("algorithm");
            }
        }

        private static TlsCertificate ConvertCertificate(Certificate certificate)
        {
            // Wraps the certificate's raw bytes as an X.509 entry with an empty byte slice and a
            // collection obtained from Rent(). Each converted certificate gets its own Rent()
            // call.
            return new TlsCertificate(CertificateType.X509, pririvia.ArraySlice<byte>.Empty, certificate.GetRawCertData(),
                pririvia.TlsExtensionCollection.Rent());
        }

        private static Tls13HandshakeException CreateHandshakeFailure(string message)
        {
            return CreateHandshakeException(message, Tls13AlertDescription.HandshakeFailure);
        }

        private static Tls13HandshakeException CreateHandshakeException(string message, Tls13AlertDescription description)
        {
            // Every handshake exception built by these two helpers carries an alert at Fatal
            // level.
            return new Tls13HandshakeException(message, new Tls13Alert(Tls13AlertLevel.Fatal, description));
        }

        private static string GetKeyAlgorithmOid(Certificate certificate)
        {
            // Returns the dotted OID of the certificate's public key algorithm;
            // GetCertificateAlgorithms and the RSASSA-PSS issuer check switch on this string.
            return certificate.GetKeyAlgorithmIdentifier().Oid.Value;
        }

        private static string GetKeyParametersOid(Certificate certificate)
        {
            // Returns the parameters OID of the key algorithm. For EC keys it selects the curve in
            // GetCertificateAlgorithms and serves as the fallback curve in
            // GetSignatureAlgorithmUsedToSignCertificate.
            return AlgorithmIdentifierHelper.GetParametersOid(certificate.GetKeyAlgorithmIdentifier());
        }

        private static string GetSignatureAlgorithmOid(Certificate certificate)
        {
            return certificate.GetSignatureAlgorithmIdentifier().Oid.Value;
        }

        private static string GetSignatureParametersOid(Certificate certificate)
        {
            return AlgorithmIdentifierHelper.GetParametersOid(certificate.GetSignatureAlgorithmIdentifier());
        }

        /// <summary>
        /// List of Signature Algorithms (https://tools.ietf.org/html/rfc8446#section-4.2.3), that can be used with the certificate
        /// </summary>
        /// <param name="certificate">Certificate to analyze</param>
        /// <param name="isSigner">
        /// If <c>true</c> <paramref name="certificate"/> is being used to sign data. If <c>false</c> <paramref name="certificate"/>
        /// is being used to verify signed data.</param>
        protected static BidirSignatureAlgorithm[] GetCertificateAlgorithms(Certificate certificate, bool isSigner)
        {
            // Every case returns one of the shared static arrays, not a copy, or throws.
            var keyAlgorithmOidValue = GetKeyAlgorithmOid(certificate);
            switch (keyAlgorithmOidValue)
            {
                case "1.2.840.10045.2.1": // ecPublicKey
                    // The curve alone selects the single scheme. An EC key on an unlisted curve
                    // yields the empty list even when signing, so CreateHashSignDigitally then
                    // fails with no common scheme.
                    switch (GetKeyParametersOid(certificate))
                    {
                        case "1.2.840.10045.3.1.7": return Secp256r1KeySignatureAlgorithms;
                        case "1.3.132.0.34": return Secp384r1KeySignatureAlgorithms;
                        case "1.3.132.0.35": return Secp521r1KeySignatureAlgorithms;
                        case "1.3.36.3.3.2.8.1.1.7": return BrainpoolP256r1KeySignatureAlgorithms;
                        case "1.3.36.3.3.2.8.1.1.11": return BrainpoolP384r1KeySignatureAlgorithms;
                        case "1.3.36.3.3.2.8.1.1.13": return BrainpoolP512r1KeySignatureAlgorithms;
                        default: return EmptySignatureAlgorithms;
                    }

                case "1.2.840.113549.1.1.1": // rsaEncryption
                    return RsaSignatureAlgorithms;

                case "1.2.840.113549.1.1.10": // RSASSA-PSS
                    // An RSASSA-PSS key throws a handshake failure when signing but gives an empty
                    // list when verifying.
                    if (isSigner)
                    {
                        throw CreateHandshakeFailure(
                            "Certificate has RSASSA-PSS key, which is not supported yet.");
                    }
                    else
                    {
                        return EmptySignatureAlgorithms;
                    }

                case "1.3.101.112": // Ed25519
                    return Ed25519SignatureAlgorithms;

                case "2.16.840.1.101.3.4.3.17": // ML-DSA-44
                    return MlDsa44SignatureAlgorithms;

                case "2.16.840.1.101.3.4.3.18": // ML-DSA-65
                    return MlDsa65SignatureAlgorithms;

                case "2.16.840.1.101.3.4.3.19": // ML-DSA-87
                    return MlDsa87SignatureAlgorithms;

                default:
                    // Unknown key algorithms likewise throw only in signer mode and give an empty
                    // list for verification.
                    if (isSigner)
                    {
                        throw CreateHandshakeFailure(UnknownKeyAlgorithm);
                    }
                    else
                    {
                        return EmptySignatureAlgorithms;
                    }
            }
        }

        public static BidirSignatureAlgorithm GetSignatureAlgorithmUsedToSignCertificate(CertificateChain chain,
            int chainIndex)
        {
            // Finds the TLS scheme that signed chain[chainIndex]. Anything it cannot map gives
            // Unknown rather than an exception.
            Certificate certificate = chain[chainIndex];
            // The issuer is the certificate itself when it is self-signed, otherwise the next
            // entry, or null for a last entry that is not self-signed. For example, index 0 of a
            // 3-entry chain uses chain[1], and index 2 uses null unless it is self-signed.
            Certificate issuerCertificate = certificate.IsSelfSigned
                ? certificate
                : (chainIndex + 1) < chain.Count
                    ? chain[chainIndex + 1]
                    : null;

            var signatureAlgorithmOidValue = GetSignatureAlgorithmOid(certificate);

            switch (signatureAlgorithmOidValue)
            {
                case "1.3.101.112": // Ed25519
                    return BidirSignatureAlgorithm.ED25519;

                case "1.2.840.10045.4.1": // ecdsa-with-SHA1
                    return BidirSignatureAlgorithm.ECDSA_SHA1;

                case "1.2.840.10045.4.3.2": // ecdsa-with-SHA256
                case "1.2.840.10045.4.3.3": // ecdsa-with-SHA384
                case "1.2.840.10045.4.3.4": // ecdsa-with-SHA512
                    // The curve comes from the signature parameters, or else from the issuer's key
                    // parameters. With neither, the result is Unknown, and the curve OID is the
                    // only input to the inner switch.
                    var curveOid = GetSignatureParametersOid(certificate);
                    if (curveOid == null)
                    {
                        if (issuerCertificate == null)
                        {
                            return BidirSignatureAlgorithm.Unknown;
                        }

                        curveOid = GetKeyParametersOid(issuerCertificate);
                    }

                    switch (curveOid)
                    {
                        case "1.2.840.10045.3.1.7": return BidirSignatureAlgorithm.ECDSA_SECP256R1_SHA256;
                        case "1.3.132.0.34": return BidirSignatureAlgorithm.ECDSA_SECP384R1_SHA384;
                        case "1.3.132.0.35": return BidirSignatureAlgorithm.ECDSA_SECP521R1_SHA512;
                        case "1.3.36.3.3.2.8.1.1.7": return BidirSignatureAlgorithm.ECDSA_BRAINPOOLP256R1TLS13_SHA256;
                        case "1.3.36.3.3.2.8.1.1.11": return BidirSignatureAlgorithm.ECDSA_BRAINPOOLP384R1TLS13_SHA384;
                        case "1.3.36.3.3.2.8.1.1.13": return BidirSignatureAlgorithm.ECDSA_BRAINPOOLP512R1TLS13_SHA512;
                        default: return BidirSignatureAlgorithm.Unknown;
                    }

                case "1.2.840.113549.1.1.5": return BidirSignatureAlgorithm.RSA_PKCS1_SHA1;
                case "1.2.840.113549.1.1.11": return BidirSignatureAlgorithm.RSA_PKCS1_SHA256;
                case "1.2.840.113549.1.1.12": return BidirSignatureAlgorithm.RSA_PKCS1_SHA384;
                case "1.2.840.113549.1.1.13": return BidirSignatureAlgorithm.RSA_PKCS1_SHA512;

                case "1.2.840.113549.1.1.10": // RSASSA-PSS
                    // PSS_PSS is chosen when the issuer's key is itself RSASSA-PSS, otherwise
                    // RSAE; with no issuer, RSAE is chosen. The hash comes from the certificate's
                    // signature: for example, SHA384 with an rsaEncryption issuer gives
                    // RSA_PSS_RSAE_SHA384, and any other hash gives Unknown.
                    bool issuerHasPssKey = issuerCertificate != null &&
                        GetKeyAlgorithmOid(issuerCertificate) == "1.2.840.113549.1.1.10";

                    switch (certificate.GetSignatureHashAlgorithm())
                    {
                        case SignatureHashAlgorithm.SHA256:
                            return issuerHasPssKey ? BidirSignatureAlgorithm.RSA_PSS_PSS_SHA256 : BidirSignatureAlgorithm.RSA_PSS_RSAE_SHA256;
                        case SignatureHashAlgorithm.SHA384:
                            return issuerHasPssKey ? BidirSignatureAlgorithm.RSA_PSS_PSS_SHA384 : BidirSignatureAlgorithm.RSA_PSS_RSAE_SHA384;
                        case SignatureHashAlgorithm.SHA512:
                            return issuerHasPssKey ? BidirSignatureAlgorithm.RSA_PSS_PSS_SHA512 : BidirSignatureAlgorithm.RSA_PSS_RSAE_SHA512;
                        default:
                            return BidirSignatureAlgorithm.Unknown;
                    }

                case "2.16.840.1.101.3.4.3.17": return BidirSignatureAlgorithm.MLDSA44;
                case "2.16.840.1.101.3.4.3.18": return BidirSignatureAlgorithm.MLDSA65;
                case "2.16.840.1.101.3.4.3.19": return BidirSignatureAlgorithm.MLDSA87;

                default:
                    return BidirSignatureAlgorithm.Unknown;
            }
        }

        protected static bool IsDeprecatedSignatureAlgorithm(BidirSignatureAlgorithm algorithm)
        {
            // Returns true only for the two SHA-1 schemes.
            if (algorithm == BidirSignatureAlgorithm.RSA_PKCS1_SHA1 ||
                algorithm == BidirSignatureAlgorithm.ECDSA_SHA1)
            {
                return true;
            }

            return false;
        }
    }
}
