using System.Runtime.InteropServices;

namespace HttpLib.KeyFormats
{
    /// <summary>
    /// Layouts of CryptoAPI key blobs.
    /// </summary>
    internal static class CryptoApi
    {
        /// <summary>
        /// The header of an RSA public key blob: PUBLICKEYSTRUC followed by RSAPUBKEY; the modulus
        /// follows it in the blob.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct PublicKeyBlobHeader
        {
            public byte Type;
            public byte Version;
            public ushort Reserved;
            public uint KeyAlgorithm;
            public uint Magic;
            public uint BitLength;
            public uint PublicExponent;
        }
    }
}
