/*
 * Converts DSA keys between SSH data and PKCS#8 key info. ReadPrivateKey reads P, Q, G, Y and X in
 * that order from one buffer, and CreateKeyBlobs writes them back out as two separate blobs that
 * share the public values.
 */
using System.Security.Cryptography;

namespace SshKeyFormats
{
    internal class DsaKeyFormat : IKeyBlobFormat
    {
        public Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo ReadPrivateKey(SshDataBuffer dp, string name)
        {
            return new Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo(new DSAParameters
            {
                P = dp.ReadBlob(),
                Q = dp.ReadBlob(),
                G = dp.ReadBlob(),
                Y = dp.ReadBlob(),
                X = dp.ReadBlob()
            });
        }

        public KeyBlobPair CreateKeyBlobs(Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo key, string encoding)
        {
            DSAParameters parameters = key.GetDSAParameters();

            // private key with all parameters
            SshDataBuffer d1 = new SshDataBuffer();
            // The private blob keeps the order P, Q, G, Y, X, the same order ReadPrivateKey reads
            // them in.
            d1.WriteMpint(parameters.P);
            d1.WriteMpint(parameters.Q);
            d1.WriteMpint(parameters.G);
            d1.WriteMpint(parameters.Y);
            d1.WriteMpint(parameters.X);

            // encoded public key
            SshDataBuffer d2 = new SshDataBuffer();
            // The public blob starts with the caller's encoding name and leaves out X, so it holds
            // no private value.
            d2.WriteString(encoding);
            d2.WriteMpint(parameters.P);
            d2.WriteMpint(parameters.Q);
            d2.WriteMpint(parameters.G);
            d2.WriteMpint(parameters.Y);

            return new KeyBlobPair(d2.ToArray(), d1.ToArray());
        }
    }
}
