using Rebex.Security.Cryptography.Pkcs;

namespace HttpLib.KeyFormats
{
    /// <summary>
    /// Writes public keys in one key blob format.
    /// </summary>
    internal interface IPublicKeyFormatter
    {
        byte[] FormatPublicKey(PublicKeyInfo publicKeyInfo);
    }
}
