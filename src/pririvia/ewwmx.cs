/*
 * Maps a byte array to a PublicKeyInfo and a PublicKeyInfo back to a byte array.
 */
using Rebex.Security.Cryptography.Pkcs;

namespace pririvia
{
    internal interface ewwmx
    {
        PublicKeyInfo dbfsf(byte[] p0);
        byte[] wgdrn(PublicKeyInfo p0);
    }
}
