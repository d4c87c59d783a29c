/*
 * Produces key objects for one asymmetric algorithm: a fresh key, or one built from PKCS private
 * or public key info.
 */
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace pririvia
{
    internal interface IAsymmetricKeyAlgorithmAdapterInternal
    {
        IAsymmetricKeyInternal CreateKey();
        IAsymmetricKeyInternal FromPrivateKeyInfo(PrivateKeyInfo p0);
        IAsymmetricKeyInternal FromPublicKeyInfo(PublicKeyInfo p0);
    }
}
