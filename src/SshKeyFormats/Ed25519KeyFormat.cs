/*
 * Converts Ed25519 keys. Reading checks that a 32-byte public value is followed by a 64-byte
 * private value, then wraps only the private bytes in PKCS#8 key info. Writing emits the public
 * key followed by the raw private key, and a public blob of encoding name plus public key.
 */
using System;

namespace SshKeyFormats
{
    internal class Ed25519KeyFormat : IKeyBlobFormat
    {
        public const int PublicKeyLength = 32;
        public const int PrivateKeyLength = 64;

        public Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo ReadPrivateKey(SshDataBuffer dp, string name)
        {
            // The public value is read only so its length can be checked, and is then dropped. Any
            // other length, including an empty blob, throws ArgumentException before the private
            // value is read.
            if (dp.ReadBlob().Length != PublicKeyLength)
            {
                throw new ArgumentException();
            }

            byte[] privateKey = dp.ReadBlob();

            if (privateKey.Length != PrivateKeyLength)
            {
                throw new ArgumentException();
            }

            // id-Ed25519
            return new Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo(new Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier((Rebex.Security.Cryptography.ObjectIdentifier)"1.3.101.112"), privateKey, null, Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.EdDsa);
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
