using Rebex.Security.Cryptography.Pkcs;

namespace pririvia
{
    internal interface IKeyInfoProviderInternal
    {
        System.Security.Cryptography.CspParameters vaxno();
        PublicKeyInfo envjc();
        PrivateKeyInfo xdjto(bool p0);
    }
}
