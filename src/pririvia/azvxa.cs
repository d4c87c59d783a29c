using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace pririvia
{
    internal interface IAsymmetricKeyAlgorithmAdapterInternal
    {
        IAsymmetricKeyInternal tizbt();
        IAsymmetricKeyInternal yotoz(PrivateKeyInfo p0);
        IAsymmetricKeyInternal jyscm(PublicKeyInfo p0);
    }
}
