using System;

namespace HttpLib.KeyFormats
{
    /// <summary>
    /// Names a key blob format: the OID of the key algorithm and the key format whose identifier
    /// is written into the blob (for the post-quantum blobs, the parameter set).
    /// </summary>
    internal sealed class KeyFormatName
    {
        public KeyFormatName(string algorithmOid, KeyFormat keyFormat)
        {
            if (algorithmOid == null)
                throw new ArgumentNullException("algorithmOid");
            if (keyFormat == null)
                throw new ArgumentNullException("keyFormat");

            AlgorithmOid = algorithmOid;
            KeyFormat = keyFormat;
        }

        public string AlgorithmOid { get; private set; }

        public KeyFormat KeyFormat { get; private set; }
    }

    /// <summary>
    /// The identifier of a key format.
    /// </summary>
    internal sealed class KeyFormat
    {
        public KeyFormat(string oid)
        {
            if (oid == null)
                throw new ArgumentNullException("oid");

            Oid = oid;
        }

        public string Oid { get; private set; }
    }
}
