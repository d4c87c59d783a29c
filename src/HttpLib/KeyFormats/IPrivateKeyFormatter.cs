using Rebex.Security.Cryptography.Pkcs;

namespace HttpLib.KeyFormats
{
    /// <summary>
    /// Writes and reads private keys in one key blob format.
    /// </summary>
    internal interface IPrivateKeyFormatter
    {
        byte[] FormatPrivateKey(PrivateKeyInfo privateKeyInfo);

        PrivateKeyInfo ParsePrivateKey(byte[] bytes);
    }
}
