using Rebex.Security.Cryptography.Pkcs;

namespace pririvia
{
    internal interface wmxlt
    {
        System.Security.Cryptography.CspParameters vaxno();
        PublicKeyInfo envjc();
        PrivateKeyInfo xdjto(bool p0);
    }
}
