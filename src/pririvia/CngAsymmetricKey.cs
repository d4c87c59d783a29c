/*
 * Wraps a native CNG (BCrypt) key handle behind an abstract base that imports, generates, exports,
 * signs, verifies, encrypts, decrypts and runs key agreement. Every public member first rejects
 * use after disposal. An object starts empty and takes exactly one key, either imported
 * (public-only or full pair) or generated lazily the first time an operation needs one. Two flags
 * track which halves are present and decide whether an operation may proceed. Whether an algorithm
 * can be used is decided by static, once-per-process probes that try real ML-DSA and ECDH
 * operations. The second class is an immutable record of an algorithm's name, types, tag and
 * identifier, checked on construction.
 */
using System;
using System.Security;
using System.Security.Cryptography;
using System.Threading;
using Rebex.Security.Cryptography;

using pririvia;

namespace pririvia
{
    /// <summary>
    /// Abstract base holding one CNG key handle plus per-algorithm settings copied from its
    /// descriptor; subclasses supply blob conversion for key agreement and may hook into key
    /// generation through aomid.
    /// </summary>
    [SecuritySafeCritical]
    internal abstract class myzat : IDisposable, IAsymmetricKeyInternal
    {
        #region Configuration

        /// <summary>
        /// Handled like MLDsa when generating keys (length 0) and also accepted by lafhq, which
        /// otherwise requires a defined enum member.
        /// </summary>
        private const AsymmetricKeyAlgorithmId MLKemAlgorithmId = (AsymmetricKeyAlgorithmId)9;
        /// <summary>
        /// Flag values passed with the padding structure built by CreatePaddingInfo; PadPqDsa is
        /// used only when a signature has no padding scheme but carries a context.
        /// </summary>
        private const uint PadPkcs1 = 2;
        private const uint PadPss = 8;
        private const uint PadPqDsa = 32;

        private readonly int keySize;
        private readonly string algorithmName;
        /// <summary>
        /// Resolves a SupportKey to a support status; it is wrapped by rnjtp.uzfpf in the static
        /// constructor before qkpyx ever calls it.
        /// </summary>
        private static readonly Func<SupportKey, jluej> statusResolver;
        /// <summary>
        /// Lazy probes that actually run an operation; ExecutionAndPublication makes each probe run
        /// at most once per process even when several threads ask at the same time.
        /// </summary>
        private static readonly Lazy<bool> mlDsaSupported, ecdhTruncateSupported, ecdhTlsPrfSupported;

        #endregion

        #region Fields

        /// <summary>
        /// Native key handle; null until an import or generation assigns it, and awirq takes
        /// handles out of temporary instances by setting this field to null.
        /// </summary>
        protected BCryptNative.SafeKeyHandle fhmun;
        /// <summary>
        /// Default-constructed handle passed wherever the native import and export calls take a
        /// second key handle.
        /// </summary>
        private static readonly BCryptNative.SafeKeyHandle emptyKeyHandle;
        private bool disposed;
        private bool hasPrivateKey;
        private bool hasPublicKey;
        /// <summary>
        /// Copy of the last imported private-key blob; a public import clears it, while generating
        /// a key leaves it unchanged.
        /// </summary>
        private byte[] privateKeyBlob;
        private ejjws descriptor;
        private readonly vsuhi keyFormatter;

        #endregion

        #region Constructors

        /// <summary>
        /// Builds the support resolver and the three lazy probes; none of the probes runs until its
        /// Value is first read.
        /// </summary>
        static myzat()
        {
            statusResolver = new Func<SupportKey, jluej>(ResolveSupport);
            statusResolver = rnjtp.uzfpf<jluej, SupportKey>(statusResolver);
            mlDsaSupported = new Lazy<bool>(new Func<bool>(TestMLDsa), LazyThreadSafetyMode.ExecutionAndPublication);
            ecdhTruncateSupported = new Lazy<bool>(new Func<bool>(TestEcdhTruncate), LazyThreadSafetyMode.ExecutionAndPublication);
            ecdhTlsPrfSupported = new Lazy<bool>(new Func<bool>(TestEcdhTlsPrf), LazyThreadSafetyMode.ExecutionAndPublication);
            emptyKeyHandle = new BCryptNative.SafeKeyHandle();
        }

        /// <summary>
        /// Name, key size and formatter are copied once here, so they stay fixed for the object's
        /// lifetime even if the descriptor is replaced later.
        /// </summary>
        protected myzat(ejjws algorithmDescriptor)
        {
            if( algorithmDescriptor == null )
            {
                throw new ArgumentNullException("algorithmDescriptor");
            }
            descriptor = algorithmDescriptor;
            algorithmName = algorithmDescriptor.hzgnx.pdkbt;
            keySize = algorithmDescriptor.gxfxo.thrfb.fyuxf;
            keyFormatter = algorithmDescriptor.gxfxo.lhwax;
        }

        #endregion

        public abstract bool obvtf(SignatureParameters parameters);

        /// <summary>
        /// The private setter checks disposal like every other accessor, so even the descriptor
        /// cannot be read or replaced after Dispose.
        /// </summary>
        public ejjws wzywy
        {
            get
            {
                japou();
                return descriptor;
            }
            private set
            {
                japou();
                descriptor = value;
            }
        }
        public virtual Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId AlgorithmId
        {
            get
            {
                japou();
                return wzywy.nkwkr;
            }
        }
        public virtual string AlgorithmName
        {
            get
            {
                japou();
                return algorithmName;
            }
        }
        public virtual int KeySize
        {
            get
            {
                japou();
                return keySize;
            }
        }
        public virtual vsuhi jmwaf
        {
            get
            {
                japou();
                return keyFormatter;
            }
        }

        /// <summary>
        /// Set together with ckluf by MarkKeyPairPresent, or alone by a public-only import; ifqsm
        /// treats either flag as meaning a key is present.
        /// </summary>
        protected virtual bool ndexc
        {
            get
            {
                japou();
                return hasPublicKey;
            }
            private set
            {
                japou();
                hasPublicKey = value;
            }
        }
        protected virtual bool ckluf
        {
            get
            {
                japou();
                return hasPrivateKey;
            }
            private set
            {
                japou();
                hasPrivateKey = value;
            }
        }
        protected virtual byte[] fgaqa
        {
            get
            {
                japou();
                return privateKeyBlob;
            }
            set
            {
                japou();
                privateKeyBlob = value;
            }
        }
        /// <summary>
        /// Importing fails with InvalidOperationException once any key is present, whether imported
        /// or generated, so each object holds a single key for its whole life.
        /// </summary>
        public virtual void phavk(byte[] publicKeyBlob)
        {
            japou();
            if( ifqsm() )
            {
                njaln();
            }
            qhzxc(publicKeyBlob);
        }

        /// <summary>
        /// When no blob type is given, the descriptor's private import type is used. The clone is
        /// stored only after the native import succeeds, so a rejected blob leaves no copy behind
        /// and the caller's array can change freely afterwards.
        /// </summary>
        public virtual void vpdee(byte[] keyBlob, string blobType = null)
        {
            japou();
            if( ifqsm() )
            {
                njaln();
            }
            gttjm(keyBlob, blobType ?? PrivateImportBlobType());
            fgaqa = (byte[])keyBlob.Clone();
            MarkKeyPairPresent();
        }
        /// <summary>
        /// The formatter turns the PKCS structure into a native blob, then vpdee imports it with
        /// the default private blob type.
        /// </summary>
        public virtual void prcgj(Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo privateKey)
        {
            japou();
            byte[] blob = jmwaf.loscr(privateKey);
            vpdee(blob, null);
        }
        public virtual bool rutke(ucuop parameters)
        {
            return false;
        }
        /// <summary>
        /// moimv runs before the flag is set, so the handle is released first and every later call
        /// through japou throws ObjectDisposedException.
        /// </summary>
        public void Dispose()
        {
            moimv(true);
            disposed = true;
        }

        public virtual void ytdqz(Rebex.Security.Cryptography.Pkcs.PublicKeyInfo publicKey)
        {
            japou();
            if( ifqsm() )
            {
                njaln();
            }
            byte[] blob = jmwaf.wgdrn(publicKey);
            qhzxc(blob);
        }
        /// <summary>
        /// zqdaj calls ficsl, so on an empty object this generates a new key pair and returns its
        /// public part.
        /// </summary>
        public virtual Rebex.Security.Cryptography.Pkcs.PublicKeyInfo GetPublicKeyInfo()
        {
            japou();
            byte[] blob = zqdaj();
            return jmwaf.dbfsf(blob);
        }
        /// <summary>
        /// Goes through vwlju, which demands a private key: a public-only object throws, while an
        /// empty one generates a pair first.
        /// </summary>
        public virtual Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo GetPrivateKeyInfo(bool exportable)
        {
            japou();
            byte[] blob = cwson();
            return jmwaf.bqizp(blob);
        }
        public virtual System.Security.Cryptography.CspParameters GetCapiParameters()
        {
            japou();
            return null;
        }

        /// <summary>
        /// The native import runs first, so if it throws the presence flags and stored private blob
        /// stay as they were.
        /// </summary>
        protected void qhzxc(byte[] publicKeyBlob)
        {
            vhvbc(publicKeyBlob);
            fgaqa = null;
            ndexc = true;
            ckluf = false;
        }

        /// <summary>
        /// Requires a private key through mozny, which generates a pair on an empty object. The
        /// padding structure is disposed after both native calls, so its pointer stays valid for
        /// both.
        /// </summary>
        protected virtual byte[] jjlzj(byte[] hash, SignatureParameters signVerifyParameters)
        {
            if( hash == null )
            {
                throw new ArgumentNullException("hash");
            }
            if( signVerifyParameters == null )
            {
                throw new ArgumentNullException("signVerifyParameters");
            }
            mozny();

            using( PaddingInfo padding = CreatePaddingInfo(signVerifyParameters) )
            {
                int size;
                // The first call passes a null buffer only to learn the signature size; the second
                // fills a buffer of exactly that size.
                BCryptNative.CheckStatus(BCryptNative.BCryptSignHash(fhmun, padding.Pointer, hash, hash.Length, null, 0, out size, padding.Flags));
                byte[] signature = new byte[size];
                BCryptNative.CheckStatus(BCryptNative.BCryptSignHash(fhmun, padding.Pointer, hash, hash.Length, signature, signature.Length, out size, padding.Flags));
                return signature;
            }
        }
        protected virtual bool enlwr(byte[] hash, byte[] signature, SignatureParameters signVerifyParameters)
        {
            if( hash == null )
            {
                throw new ArgumentNullException("hash");
            }
            if( signature == null )
            {
                throw new ArgumentNullException("signature");
            }
            if( signVerifyParameters == null )
            {
                throw new ArgumentNullException("signVerifyParameters");
            }
            // ficsl only requires some key, so a public-only key can verify; on an empty object it
            // generates a fresh pair, against which a verification will normally fail.
            ficsl();

            using( PaddingInfo padding = CreatePaddingInfo(signVerifyParameters) )
            {
                uint status = BCryptNative.BCryptVerifySignature(fhmun, padding.Pointer, hash, hash.Length, signature, signature.Length, padding.Flags);
                // These two status codes are reported as a failed verification instead of an
                // exception; any other non-success status is thrown by CheckStatus.
                if( status == 0xC000A000 )
                {
                    return false;
                }
                if( status == 0xC000000D )
                {
                    return false;
                }
                BCryptNative.CheckStatus(status);
                return true;
            }
        }

        protected virtual byte[] cwson()
        {
            return vwlju(PrivateExportBlobType());
        }
        /// <summary>
        /// Uses the same two-call size-then-fill pattern as signing, with the descriptor's public
        /// export blob type.
        /// </summary>
        protected virtual byte[] zqdaj()
        {
            ficsl();
            uint size = 0;
            BCryptNative.CheckStatus(BCryptNative.BCryptExportKey(fhmun, emptyKeyHandle, PublicExportBlobType(), null, 0, out size, 0));
            byte[] blob = new byte[size];
            BCryptNative.CheckStatus(BCryptNative.BCryptExportKey(fhmun, emptyKeyHandle, PublicExportBlobType(), blob, size, out size, 0));
            return blob;
        }
        /// <summary>
        /// Subclasses overriding this should call the base so the native handle is released; a null
        /// handle (never created or handed off in awirq) is skipped.
        /// </summary>
        protected virtual void moimv(bool disposing)
        {
            if( disposing && (fhmun != null) )
            {
                fhmun.Dispose();
            }
        }

        /// <summary>
        /// Called lazily by ficsl when no key exists. Key size normally becomes the native length
        /// argument, but the ML-DSA and ML-KEM identifiers pass 0 instead.
        /// </summary>
        protected virtual void nkrdi(object options = null)
        {
            int length = KeySize;
            Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId algorithmId = descriptor.nkwkr;
            if( algorithmId == Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.MLDsa || algorithmId == MLKemAlgorithmId )
            {
                length = 0;
            }

            BCryptNative.CheckStatus(BCryptNative.BCryptGenerateKeyPair((BCryptNative.SafeAlgorithmHandle)descriptor.iyaxk, out fhmun, length, 0));
            // Subclasses set generation options between generation and finalization; CNG applies
            // key properties only before BCryptFinalizeKeyPair.
            aomid(fhmun, options);
            BCryptNative.CheckStatus(BCryptNative.BCryptFinalizeKeyPair(fhmun, 0));
            // Both halves are marked present, so later imports on this object fail with "Key
            // already present."
            MarkKeyPairPresent();
        }

        protected virtual void aomid(BCryptNative.SafeKeyHandle keyHandle, object options)
        {
        }
        /// <summary>
        /// Needs the local private key. The peer's raw key is first converted to a blob by kfgbk,
        /// which the base class rejects, so only subclasses that override it can derive.
        /// </summary>
        protected virtual KeyMaterialDeriver awirq(byte[] otherRawPublicKey)
        {
            if( otherRawPublicKey == null )
            {
                throw new ArgumentNullException("otherRawPublicKey");
            }
            mozny();

            byte[] publicBlob = kfgbk(otherRawPublicKey);

            BCryptNative.SafeKeyHandle otherHandle;
            // A temporary instance of the same algorithm imports the peer key. Its handle is taken
            // out and the field set to null so that disposing the temporary does not free a handle
            // now owned by ahvwt.
            using( myzat other = wzywy.zathn() )
            {
                other.phavk(publicBlob);
                otherHandle = other.fhmun;
                other.fhmun = null;
            }
            return new ahvwt(fhmun, otherHandle);
        }

        /// <summary>
        /// Empty input returns an empty array at once without any native call; otherwise the shared
        /// Crypt routine runs with the encrypt function.
        /// </summary>
        protected virtual byte[] arvbi(byte[] rgb, ucuop parameters)
        {
            if( rgb == null )
            {
                throw new ArgumentNullException("rgb");
            }
            if( rgb.Length == 0 )
            {
                return new byte[0];
            }
            BCryptNative.CipherBytesFunc operation = BCryptNative.BCryptEncrypt;
            return Crypt(rgb, parameters, operation);
        }
        protected byte[] sbtjo(byte[] rgb, ucuop parameters)
        {
            if( rgb == null )
            {
                throw new ArgumentNullException("rgb");
            }
            if( rgb.Length == 0 )
            {
                return new byte[0];
            }
            BCryptNative.CipherBytesFunc operation = BCryptNative.BCryptDecrypt;
            return Crypt(rgb, parameters, operation);
        }

        /// <summary>
        /// Imports using the descriptor's algorithm handle; any failure status is thrown by
        /// CheckStatus and leaves fhmun in whatever state the native call left it.
        /// </summary>
        protected virtual void gttjm(byte[] keyBlob, string blobType)
        {
            byte[] blob = keyBlob;
            BCryptNative.CheckStatus(BCryptNative.BCryptImportKeyPair((BCryptNative.SafeAlgorithmHandle)descriptor.iyaxk, emptyKeyHandle, blobType, out fhmun, blob, blob.Length, 0));
        }

        /// <summary>
        /// SHA-224 is refused outright, and OAEP additionally requires kioug to equal fhtyp;
        /// without OAEP a handle wrapping a zero pointer is passed as padding info.
        /// </summary>
        private byte[] Crypt(byte[] input, ucuop parameters, BCryptNative.CipherBytesFunc operation)
        {
            if( parameters.fhtyp == Rebex.Security.Cryptography.HashingAlgorithmId.SHA224 )
            {
                throw new CryptographicException("RSA/OAEP with SHA-224 is not supported for this key.");
            }
            bool useOaep = (parameters.panab == EncryptionPaddingScheme.Oaep);
            bkgpv oaepInfo;
            if( useOaep )
            {
                if( parameters.kioug != parameters.fhtyp )
                {
                    throw new CryptographicException("RSA/OAEP with mismatched hash algorithms is not supported for this key.");
                }
                oaepInfo = new bkgpv(parameters.fhtyp, parameters.dbthy);
            } else
            {
                oaepInfo = null;
            }

            byte[] output;
            // A using block accepts a null resource, so the non-OAEP path needs no separate
            // branch; the OAEP structure is freed after both native calls.
            using( oaepInfo )
            {
                BCryptNative.SafeHGlobalHandle paddingInfo = (oaepInfo == null) ? new BCryptNative.SafeHGlobalHandle(IntPtr.Zero) : (BCryptNative.SafeHGlobalHandle)oaepInfo;
                // The flag is chosen by useOaep and the same value is passed to the size query and
                // the actual operation.
                uint flags = (useOaep ? 0x00000004u : 0x000000002u);
                int size;
                // As with signing, the first call passes no output buffer only to get the required
                // size, and the second writes into a buffer of that size.
                BCryptNative.CheckStatus(operation(fhmun, input, input.Length, paddingInfo, null, 0, null, 0, out size, flags));
                output = new byte[size];
                BCryptNative.CheckStatus(operation(fhmun, input, input.Length, paddingInfo, null, 0, output, size, out size, flags));
            }
            return output;
        }

        #region State checks

        protected virtual void vhvbc(byte[] publicKeyBlob)
        {
            byte[] blob = publicKeyBlob;
            // The descriptor's public import blob type is used; this status code is turned into a
            // fixed message, and every other failure goes through CheckStatus.
            uint status = BCryptNative.BCryptImportKeyPair((BCryptNative.SafeAlgorithmHandle)descriptor.iyaxk, emptyKeyHandle, PublicImportBlobType(), out fhmun, blob, blob.Length, 0);
            if( status == 0xC000000D )
            {
                throw new CryptographicException("Unable to import public key.");
            }
            BCryptNative.CheckStatus(status);
        }
        /// <summary>
        /// Returns at once when a private key is already present. Otherwise ficsl may generate a
        /// pair, after which a public-only object still throws "Private key not available."
        /// </summary>
        protected virtual void mozny()
        {
            if( ifqsm() && ckluf )
            {
                return;
            }
            ficsl();
            if( !ckluf )
            {
                throw new InvalidOperationException("Private key not available.");
            }
        }
        /// <summary>
        /// On an empty object this generates a new key pair via nkrdi, so read-only operations like
        /// exporting the public key never fail for lack of a key.
        /// </summary>
        protected virtual void ficsl()
        {
            japou();
            if( ifqsm() )
            {
                return;
            }
            nkrdi(null);
        }
        /// <summary>
        /// True when either half is present; imports use it to refuse a second key, and ficsl uses
        /// it to skip generation.
        /// </summary>
        protected virtual bool ifqsm()
        {
            japou();
            return ndexc || ckluf;
        }
        protected virtual void japou()
        {
            if( disposed )
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }
        #endregion

        #region Helpers

        #region Support classes

        /// <summary>
        /// Cache key for support lookups: two keys are equal when the algorithm name (ordinal
        /// string equality) and the FIPS-only flag both match.
        /// </summary>
        private class SupportKey : IEquatable<SupportKey>
        {
            #region Fields

            private string name;
            private bool fipsOnly;

            #endregion

            #region Constructors

            public SupportKey(string algorithmName, bool useFipsOnly)
            {
                Name = algorithmName;
                FipsOnly = useFipsOnly;
            }

            #endregion

            public string Name
            {
                get
                {
                    return name;
                }
                set
                {
                    name = value;
                }
            }
            public bool FipsOnly
            {
                get
                {
                    return fipsOnly;
                }
                set
                {
                    fipsOnly = value;
                }
            }
            public bool Equals(SupportKey other)
            {
                if( ReferenceEquals(other, null) )
                {
                    return false;
                }
                if( ReferenceEquals(this, other) )
                {
                    return true;
                }
                return string.Equals(Name, other.Name) && FipsOnly.Equals(other.FipsOnly);
            }
            public override bool Equals(object obj)
            {
                if( ReferenceEquals(obj, null) )
                {
                    return false;
                }
                if( ReferenceEquals(this, obj) )
                {
                    return true;
                }
                if( obj.GetType() != GetType() )
                {
                    return false;
                }
                return Equals((SupportKey)obj);
            }
            public override int GetHashCode()
            {
                unchecked
                {
                    // With Name hash h and FipsOnly true the result is (h * 397) ^ 1, and with
                    // FipsOnly false it is h * 397; a null name contributes 0, and unchecked lets
                    // the multiplication wrap without throwing.
                    return ((Name != null ? Name.GetHashCode() : 0) * 397) ^ FipsOnly.GetHashCode();
                }
            }
            public static bool operator ==(SupportKey left, SupportKey right)
            {
                return object.Equals(left, right);
            }
            public static bool operator !=(SupportKey left, SupportKey right)
            {
                return !object.Equals(left, right);
            }
        }

        /// <summary>
        /// Pairs a native padding pointer and its flags with the object that owns the memory behind
        /// the pointer, so disposing this releases that memory.
        /// </summary>
        private class PaddingInfo : IDisposable
        {
            #region Fields

            private uint flags;
            private IntPtr pointer;
            private IDisposable owner;

            #endregion

            #region Constructors

            public PaddingInfo(IDisposable infoOwner, IntPtr infoPointer, uint infoFlags)
            {
                Owner = infoOwner;
                Pointer = infoPointer;
                Flags = infoFlags;
            }
            /// <summary>
            /// Takes the pointer from the owner's txhyh call, so pointer and owner come from the
            /// same object.
            /// </summary>
            public PaddingInfo(bzleg infoOwner, uint infoFlags)
            {
                Owner = infoOwner;
                Pointer = infoOwner.txhyh();
                Flags = infoFlags;
            }

            #endregion

            public uint Flags
            {
                get
                {
                    return flags;
                }
                private set
                {
                    flags = value;
                }
            }
            public IntPtr Pointer
            {
                get
                {
                    return pointer;
                }
                private set
                {
                    pointer = value;
                }
            }
            private IDisposable Owner
            {
                get
                {
                    return owner;
                }
                set
                {
                    owner = value;
                }
            }
            /// <summary>
            /// Disposes the owner once and then zeroes the pointer; a second call does nothing.
            /// With no owner the pointer is never changed.
            /// </summary>
            public void Dispose()
            {
                if( Owner != null )
                {
                    Owner.Dispose();
                    Owner = null;
                    Pointer = IntPtr.Zero;
                }
            }
        }

        #endregion

        /// <summary>
        /// The FIPS-only setting is read at each call, so changing it makes later lookups use a
        /// different key and status.
        /// </summary>
        internal static jluej qkpyx(string algorithmName)
        {
            SupportKey key = new SupportKey(algorithmName, Rebex.Security.Cryptography.CryptoHelper.UseFipsAlgorithmsOnly);
            return statusResolver(key);
        }
        /// <summary>
        /// Returns the ML-DSA probe result, so ML-KEM support in ResolveSupport follows the ML-DSA
        /// test.
        /// </summary>
        internal static bool qcess()
        {
            return chyto();
        }
        internal static bool chyto()
        {
            return mlDsaSupported.Value;
        }

        internal static bool kesjr()
        {
            return ecdhTruncateSupported.Value;
        }
        internal static bool etdjy()
        {
            return ecdhTlsPrfSupported.Value;
        }
        protected static void njaln()
        {
            throw new InvalidOperationException("Key already present.");
        }
        private string PrivateExportBlobType()
        {
            return wzywy.gxfxo.rvgdu;
        }

        private string PrivateImportBlobType()
        {
            return wzywy.gxfxo.skgoy;
        }

        /// <summary>
        /// Marks both halves present after a private import or a generation.
        /// </summary>
        private void MarkKeyPairPresent()
        {
            ndexc = true;
            ckluf = true;
        }

        private string PublicExportBlobType()
        {
            return wzywy.gxfxo.sispn;
        }

        private string PublicImportBlobType()
        {
            return wzywy.gxfxo.badhk;
        }

        /// <summary>
        /// Requires a private key through mozny, then exports with the given blob type using the
        /// size-then-fill pattern.
        /// </summary>
        protected byte[] vwlju(string blobType)
        {
            mozny();

            uint size = 0;
            BCryptNative.CheckStatus(BCryptNative.BCryptExportKey(fhmun, emptyKeyHandle, blobType, null, 0, out size, 0));
            byte[] blob = new byte[size];
            BCryptNative.CheckStatus(BCryptNative.BCryptExportKey(fhmun, emptyKeyHandle, blobType, blob, size, out size, 0));
            return blob;
        }
        /// <summary>
        /// A None scheme bypasses the SHA-224 check: with a context it builds a structure from
        /// fhhzj.tthvc with PadPqDsa, without one it passes a zero pointer and flags 0. Pkcs1 needs
        /// only the hash; every other scheme is treated as PSS and requires the hash and MGF hash
        /// to match.
        /// </summary>
        private PaddingInfo CreatePaddingInfo(SignatureParameters parameters)
        {
            if( parameters.PaddingScheme == SignaturePadding.None )
            {
                if( parameters.Context != null )
                {
                    return new PaddingInfo(fhhzj.tthvc(parameters.Context), PadPqDsa);
                }
                return new PaddingInfo(null, IntPtr.Zero, 0);
            }

            if( parameters.HashAlgorithm == Rebex.Security.Certificates.SignatureHashAlgorithm.SHA224 )
            {
                throw new CryptographicException("RSA/PSS with SHA-224 is not supported for this key.");
            }
            if( parameters.PaddingScheme == SignaturePadding.Pkcs1 )
            {
                ogypw pkcs1Info = new ogypw(parameters.HashAlgorithm);
                return new PaddingInfo(pkcs1Info, pkcs1Info.yujvl(), PadPkcs1);
            }

            if( parameters.HashAlgorithm != parameters.MgfHashAlgorithm )
            {
                throw new CryptographicException("RSA/PSS with mismatched hash algorithms is not supported for this key.");
            }
            hawzm pssInfo = new hawzm(parameters.HashAlgorithm, parameters.SaltLength);
            return new PaddingInfo(pssInfo, pssInfo.dvpds(), PadPss);
        }

        #region Capability probes

        /// <summary>
        /// Checks run in order: no BCrypt or an unknown name gives xxohk; an "ecdh-" name without
        /// the TRUNCATE probe gives sxerr; an "mldsa" or "mlkem" name without the ML-DSA probe
        /// gives xxohk; anything else gives ifqqo.
        /// </summary>
        private static jluej ResolveSupport(SupportKey key)
        {
            if( !Rebex.Security.Cryptography.CryptoHelper.IsBCryptSupported )
            {
                return jluej.xxohk;
            }
            string name = key.Name;

            if( ejjws.xcfbw(name, false) == null )
            {
                return jluej.xxohk;
            }

            if( name.StartsWith("ecdh-", StringComparison.Ordinal) && !kesjr() )
            {
                return jluej.sxerr;
            }
            if( name.StartsWith("mldsa", StringComparison.Ordinal) && !chyto() )
            {
                return jluej.xxohk;
            }
            if( name.StartsWith("mlkem", StringComparison.Ordinal) && !qcess() )
            {
                return jluej.xxohk;
            }
            return jluej.ifqqo;
        }
        /// <summary>
        /// Builds an mldsa44 key and reads its public key info; a CryptographicException during
        /// either step counts as unsupported, and an unknown algorithm name returns false.
        /// </summary>
        private static bool TestMLDsa()
        {
            ejjws algorithm = ejjws.xcfbw("mldsa44", false);
            if( algorithm == null )
            {
                return false;
            }
            try
            {
                using( kglrg key = new kglrg(algorithm) )
                {
                    return (key.GetPublicKeyInfo() != null);
                }
            } catch( CryptographicException )
            {
                return false;
            }
        }
        private static bool TestEcdhTruncate()
        {
            KeyDerivationParameters parameters = new KeyDerivationParameters()
            {
                KeyDerivationFunction = "TRUNCATE"
            };
            return TestEcdh(parameters);
        }
        /// <summary>
        /// Exercises the TLS_PRF derivation with SHA-256, an ASCII label and 32 fresh random bytes,
        /// so the probe fails if any of these inputs is rejected.
        /// </summary>
        private static bool TestEcdhTlsPrf()
        {
            KeyDerivationParameters parameters = new KeyDerivationParameters()
            {
                KeyDerivationFunction = "TLS_PRF",
                coudv = 0x0303,
                HashAlgorithm = Rebex.Security.Cryptography.HashingAlgorithmId.SHA256,
                txzip = Rebex.EncodingTools.ASCII.GetBytes("extended master secret"),
                wodui = Rebex.Security.Cryptography.CryptoHelper.GetRandomBytes(32),
            };
            return TestEcdh(parameters);
        }
        /// <summary>
        /// Creates two P-256 ECDH keys, derives from one with the other's public key and the given
        /// parameters, and treats a CryptographicException anywhere as unsupported.
        /// </summary>
        private static bool TestEcdh(KeyDerivationParameters parameters)
        {
            ejjws algorithm = ejjws.xcfbw("ecdh-sha2-nistp256", false);
            if( algorithm == null )
            {
                return false;
            }
            try
            {
                using( zarvu localKey = new zarvu(algorithm) )
                {
                    using( zarvu remoteKey = new zarvu(algorithm) )
                    {
                        byte[] remotePublicKey = remoteKey.GetPublicKeyInfo().ToBytes();
                        using( KeyMaterialDeriver deriver = localKey.ergmi(remotePublicKey) )
                        {
                            deriver.DeriveKeyMaterial(parameters);
                            return true;
                        }
                    }
                }
            } catch( CryptographicException )
            {
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Returns null without touching the key when the TRUNCATE probe failed, so callers must
        /// handle null. Otherwise the derived secret is byte-reversed before it is returned.
        /// </summary>
        protected virtual byte[] xfhtg(byte[] otherRawPublicKey)
        {
            if( !kesjr() )
            {
                return null;
            }
            using( KeyMaterialDeriver deriver = awirq(otherRawPublicKey) )
            {
                KeyDerivationParameters parameters = new KeyDerivationParameters()
                {
                    KeyDerivationFunction = "TRUNCATE"
                };
                byte[] secret = deriver.DeriveKeyMaterial(parameters);
                Array.Reverse(secret);
                return secret;
            }
        }
        /// <summary>
        /// The base class refuses key agreement; subclasses override this to turn a peer's raw
        /// public key into an importable blob for awirq.
        /// </summary>
        protected virtual byte[] kfgbk(byte[] otherRawPublicKey)
        {
            throw new CryptographicException("Key derivation is not supported by this algorithm.");
        }
        #endregion
    }
    /// <summary>
    /// Immutable description of an algorithm: name, key type, derived key type, tag and identifier,
    /// validated once by the constructor and exposed through read-only public accessors.
    /// </summary>
    internal class lafhq
    {
        #region Fields

        private const AsymmetricKeyAlgorithmId MLKemAlgorithmId = (AsymmetricKeyAlgorithmId)9;

        [ommug]
        private yrpfu algorithmTag;

        private string algorithmName;
        private qweuo keyType;
        private qweuo derivedKeyType;
        private AsymmetricKeyAlgorithmId algorithmId;

        #endregion

        #region Constructors

        /// <summary>
        /// Rejects a null or empty name, a default type unless the tag is allowed, and an
        /// identifier that is neither a defined enum member nor the ML-KEM value. The derived type
        /// is computed from the key type by xatbh.vsrxt.
        /// </summary>
        public lafhq(string name, qweuo type, yrpfu tag, AsymmetricKeyAlgorithmId asymmetricKeyAlgorithmId)
        {
            if( string.IsNullOrEmpty(name) )
            {
                throw new ArgumentException("name");
            }
            if( type == default(qweuo) && !IsAllowedTag(tag) )
            {
                throw new ArgumentException("algorithmTag");
            }
            if( !Enum.IsDefined(typeof(AsymmetricKeyAlgorithmId), asymmetricKeyAlgorithmId) && asymmetricKeyAlgorithmId != MLKemAlgorithmId )
            {
                throw new ArgumentException("asymmetricKeyAlgorithmId");
            }

            pdkbt = name;
            ahklf = type;
            algorithmTag = tag;
            kxoim = asymmetricKeyAlgorithmId;
            gllja = xatbh.vsrxt(type);
        }

        #endregion

        /// <summary>
        /// A tag passes if it equals either of the two static tags or if its gnuwl value is exactly
        /// "ML-DSA" or "ML-KEM" (ordinal, case-sensitive).
        /// </summary>
        private static bool IsAllowedTag(yrpfu tag)
        {
            return tag.Equals(yrpfu.aifdj) || tag.gnuwl.Equals("ML-DSA") || tag.gnuwl.Equals("ML-KEM") || tag.Equals(yrpfu.socss);
        }

        public string pdkbt
        {
            get
            {
                return algorithmName;
            }
            private set
            {
                algorithmName = value;
            }
        }
        public qweuo ahklf
        {
            get
            {
                return keyType;
            }
            private set
            {
                keyType = value;
            }
        }
        public qweuo gllja
        {
            get
            {
                return derivedKeyType;
            }
            private set
            {
                derivedKeyType = value;
            }
        }
        public yrpfu sezcp
        {
            get
            {
                return algorithmTag;
            }
        }
        public AsymmetricKeyAlgorithmId kxoim
        {
            get
            {
                return algorithmId;
            }
            private set
            {
                algorithmId = value;
            }
        }

        /// <summary>
        /// Only the name is shown, for example "Name: mldsa44".
        /// </summary>
        public override string ToString()
        {
            return string.Format("Name: {0}", pdkbt);
        }
    }
}
