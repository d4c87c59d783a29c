using System;

namespace pririvia
{
    internal interface axgcx : System.IDisposable
    {
        xvrmk pripb(kzcfd p0, ihvgf p1, snefs<Rebex.Security.Cryptography.AsymmetricKeyAlgorithm> p2);
        xvrmk drtiy(kzcfd p0, PrivatePublicServerKeyPair p1);
        bool hqnnw(ihvgf p0);
    }
}
