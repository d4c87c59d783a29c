namespace SshKeyFormats
{
    /// <summary>
    /// Converts the keys of one algorithm between SSH key blobs and PKCS#8 key info.
    /// </summary>
    internal interface IKeyBlobFormat
    {
        /// <summary>
        /// Reads the private key fields that follow the key type in a private blob.
        /// </summary>
        Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo ReadPrivateKey(SshDataBuffer dp, string name);

        /// <summary>
        /// Writes the public blob, which starts with the given key type name, and the private blob.
        /// </summary>
        KeyBlobPair CreateKeyBlobs(Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo key, string encoding);
    }
}
