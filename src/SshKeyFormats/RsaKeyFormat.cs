/*
 * Converts RSA keys. Reading takes the modulus, exponent, D, InverseQ, P and Q as mpints in that
 * order. Writing emits the same six values in the same order as the private blob.
 */
using System.Security.Cryptography;

namespace SshKeyFormats
{
    internal class RsaKeyFormat : IKeyBlobFormat
    {
        public Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo ReadPrivateKey(SshDataBuffer dp, string name)
        {
            return new Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo(new RSAParameters
            {
                Modulus = dp.ReadMpint(),
                Exponent = dp.ReadMpint(),
                D = dp.ReadMpint(),
                InverseQ = dp.ReadMpint(),
                P = dp.ReadMpint(),
                Q = dp.ReadMpint()
            });
        }

        public KeyBlobPair CreateKeyBlobs(Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo key, string encoding)
        {
            RSAParameters parameters = key.GetRSAParameters();

            // private key with all parameters
            SshDataBuffer d1 = new SshDataBuffer();
            d1.WriteMpint(parameters.Modulus);
            d1.WriteMpint(parameters.Exponent);
            d1.WriteMpint(parameters.D);
            d1.WriteMpint(parameters.InverseQ);
            d1.WriteMpint(parameters.P);
            d1.WriteMpint(parameters.Q);

            // encoded public key
            SshDataBuffer d2 = new SshDataBuffer();
            d2.WriteString(encoding);
            // The public blob puts the exponent before the modulus, the reverse of the private
            // blob, which matches the SSH ssh-rsa public key layout.
            d2.WriteMpint(parameters.Exponent);
            d2.WriteMpint(parameters.Modulus);

            return new KeyBlobPair(d2.ToArray(), d1.ToArray());
        }
    }
}
