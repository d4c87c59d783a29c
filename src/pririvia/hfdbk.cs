/*
 * Disposable contract that, for each ConnectionEnd and NamedGroup, returns a
 * PrivatePublicServerKeyPair, or a bool when given bytes.
 */
using System;

namespace pririvia
{
    internal interface hfdbk : IDisposable
    {
        PrivatePublicServerKeyPair rvjjf(ConnectionEnd p0, NamedGroup p1);
        bool cpkdd(ConnectionEnd p0, NamedGroup p1, ArraySlice<byte> p2);
    }
}
