/*
 * Converts ML-DSA keys. Reading takes a public key and then a seed, turns the SSH algorithm name
 * into the library's algorithm name, and builds PKCS#8 key info from the seed. Writing emits the
 * public key plus the raw private key, and a public blob of encoding and public key.
 */
using System;

namespace SshKeyFormats
{
    internal class MLDsaKeyFormat : IKeyBlobFormat
    {
        public Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo ReadPrivateKey(SshDataBuffer dp, string name)
        {
            byte[] publicKey = dp.ReadBlob();
            byte[] seed = dp.ReadBlob();

            // Example: "ssh-mldsa-44" loses "ssh-" to become "mldsa-44", and then the dash after
            // mldsa is dropped to give "mldsa44" for FromAlgorithmName. A name with neither prefix
            // passes through unchanged.
            if (name.StartsWith("ssh-", StringComparison.Ordinal))
            {
                name = name.Substring(4);
            }

            if (name.StartsWith("mldsa-", StringComparison.Ordinal))
            {
                name = "mldsa" + name.Substring(6);
            }

            var oid = Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier.FromAlgorithmName(name);

            return new Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo(new pririvia.MlDsaPrivateKey(
                name, null, seed
                ), publicKey, oid);
        }

        public KeyBlobPair CreateKeyBlobs(Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo key, string encoding)
        {
            byte[] publicKey = key.GetPublicKey().ToBytes();

            // private key blob
            SshDataBuffer privateBlob = new SshDataBuffer();
            privateBlob.WriteBytes(publicKey);
            privateBlob.WriteBytes(key.GetRawPrivateKey());

            // encoded public key
            SshDataBuffer publicBlob = new SshDataBuffer();
            publicBlob.WriteString(encoding);
            publicBlob.WriteBytes(publicKey);

            return new KeyBlobPair(publicBlob.ToArray(), privateBlob.ToArray());
        }
    }
}
