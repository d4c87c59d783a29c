/*
 * Converts ECDSA keys. Reading skips a leading blob, takes the public value and then the private
 * value, and looks up the curve OID from the algorithm name. Writing produces a private blob of
 * key type, public point and private scalar, and a public blob of encoding, key type and public
 * point.
 */
using Rebex.Security.Cryptography;

namespace SshKeyFormats
{
    internal class EcdsaKeyFormat : IKeyBlobFormat
    {
        public Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo ReadPrivateKey(SshDataBuffer dp, string name)
        {
            dp.SkipBlob(); // ignore the (already pre-read) encoding
            byte[] publicKey = dp.ReadBlob();
            byte[] privateKey = dp.ReadBlob();
            // The scalar comes as an mpint, with a zero byte in front when its top bit is set;
            // the key holds it at the field size, which the public point (04 || x || y) gives.
            byte[] scalar = new byte[(publicKey.Length - 1) / 2];
            int count = System.Math.Min(scalar.Length, privateKey.Length);
            System.Array.Copy(privateKey, privateKey.Length - count, scalar, scalar.Length - count, count);
            privateKey = scalar;
            var oid = AlgorithmNames.GetCurveOid(name);

            return new Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo(new Rebex.Security.Cryptography.Pkcs.EcPrivateKey(
                publicKey, privateKey, (Rebex.Security.Cryptography.ObjectIdentifier)oid
                ), Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDsa);
        }

        public KeyBlobPair CreateKeyBlobs(Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo key, string encoding)
        {
            byte[] publicKey = key.GetPublicKey().ToBytes();

            // private key blob
            string keyType = AlgorithmNames.GetSshKeyType(key.KeyAlgorithm);

            SshDataBuffer privateBlob = new SshDataBuffer();
            privateBlob.WriteString(keyType);
            privateBlob.WriteBytes(publicKey);

            // The raw private key is an ASN.1 EC private key structure, so it is decoded here to
            // reach the bare scalar that goes into the private blob as an mpint.
            byte[] privateKey = key.GetRawPrivateKey();
            var parsed = new Rebex.Security.Cryptography.Pkcs.EcPrivateKey();
            pririvia.AsnSerializer.iyfpu(parsed, privateKey);

            privateBlob.WriteMpint(parsed.PrivateKey);

            // encoded public key
            SshDataBuffer publicBlob = new SshDataBuffer();
            publicBlob.WriteString(encoding);
            publicBlob.WriteString(keyType);
            publicBlob.WriteBytes(publicKey);

            return new KeyBlobPair(publicBlob.ToArray(), privateBlob.ToArray());
        }
    }
}
