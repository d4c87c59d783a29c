/*
 * Two formatters that handle public keys only. Formatting serializes a PublicKeyInfo and hands the
 * bytes, a class-specific integer constant and the key format OID to pririvia.fhhzj.srvtm. Parsing
 * hands the input, the same constant and OID to pririvia.fhhzj.phwvp, then wraps the result in a
 * PublicKeyInfo. Both classes store their OIDs once, at construction.
 */
using System;
using Rebex.Security.Cryptography.Pkcs;

namespace HttpLib.KeyFormats
{
    internal class KpsdPublicKeyFormatter : IKeyFormatter, IPrivateKeyFormatter, IPublicKeyFormatter
    {
        private const int KpsdTag = 0x4B505344;

        private readonly string _algorithmOid;
        private readonly string _keyFormatOid;

        /// <summary>
        /// Both OIDs are copied here, so later changes to complexName do not affect this instance.
        /// </summary>
        public KpsdPublicKeyFormatter (KeyFormatName complexName)
        {
            if (complexName == null)
                throw new ArgumentNullException ("complexName");

            _algorithmOid = complexName.AlgorithmOid;
            _keyFormatOid = complexName.KeyFormat.Oid;
        }

        /// <summary>
        /// Private keys are rejected in both directions, so this formatter serves public keys only.
        /// </summary>
        public byte [] FormatPrivateKey (PrivateKeyInfo privateKeyInfo)
        {
            throw new NotSupportedException ();
        }

        public PrivateKeyInfo ParsePrivateKey (byte [] bytes)
        {
            throw new NotSupportedException ();
        }

        public byte [] FormatPublicKey (PublicKeyInfo publicKeyInfo)
        {
            // ParsePublicKey passes the same constant and OID to phwvp, keeping formatting and
            // parsing symmetric.
            byte [] innerEncoding = publicKeyInfo.ToBytes ();
            return pririvia.fhhzj.srvtm (KpsdTag, _keyFormatOid, innerEncoding);
        }

        public PublicKeyInfo ParsePublicKey (byte [] bytes)
        {
            byte [] innerEncoding = pririvia.fhhzj.phwvp (KpsdTag, _keyFormatOid, bytes);
            // The algorithm identifier comes from the constructor's OID rather than from the input
            // bytes.
            return new PublicKeyInfo (AlgorithmIdentifier.FromOid (_algorithmOid), innerEncoding);
        }
    }

    /// <summary>
    /// Behaves like KpsdPublicKeyFormatter, except that it passes PklmTag to the same two helpers.
    /// </summary>
    internal class PklmPublicKeyFormatter : IKeyFormatter, IPrivateKeyFormatter, IPublicKeyFormatter
    {
        private const int PklmTag = 0x504B4C4D;

        private readonly string _algorithmOid;
        private readonly string _keyFormatOid;

        public PklmPublicKeyFormatter (KeyFormatName complexName)
        {
            if (complexName == null)
                throw new ArgumentNullException ("complexName");

            _algorithmOid = complexName.AlgorithmOid;
            _keyFormatOid = complexName.KeyFormat.Oid;
        }

        public byte [] FormatPrivateKey (PrivateKeyInfo privateKeyInfo)
        {
            throw new NotSupportedException ();
        }

        public PrivateKeyInfo ParsePrivateKey (byte [] bytes)
        {
            throw new NotSupportedException ();
        }

        public byte [] FormatPublicKey (PublicKeyInfo publicKeyInfo)
        {
            byte [] innerEncoding = publicKeyInfo.ToBytes ();
            return pririvia.fhhzj.srvtm (PklmTag, _keyFormatOid, innerEncoding);
        }

        public PublicKeyInfo ParsePublicKey (byte [] bytes)
        {
            byte [] innerEncoding = pririvia.fhhzj.phwvp (PklmTag, _keyFormatOid, bytes);
            return new PublicKeyInfo (AlgorithmIdentifier.FromOid (_algorithmOid), innerEncoding);
        }
    }
}
