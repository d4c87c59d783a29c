using System;

namespace pririvia
{
    internal interface hfdbk : IDisposable
    {
        PrivatePublicServerKeyPair rvjjf(kzcfd p0, ihvgf p1);
        bool cpkdd(kzcfd p0, ihvgf p1, tzply<byte> p2);
    }
}
