using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace pririvia
{
    internal interface azvxa
    {
        jltkn tizbt();
        jltkn yotoz(PrivateKeyInfo p0);
        jltkn jyscm(PublicKeyInfo p0);
    }
}
