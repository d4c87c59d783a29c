/*
 * Disposable contract with two methods that build an xvrmk for a ConnectionEnd, and a bool query
 * about a NamedGroup.
 */
using System;

namespace pririvia
{
    internal interface axgcx : System.IDisposable
    {
        xvrmk pripb(ConnectionEnd p0, NamedGroup p1, Optional<Rebex.Security.Cryptography.AsymmetricKeyAlgorithm> p2);
        xvrmk drtiy(ConnectionEnd p0, PrivatePublicServerKeyPair p1);
        bool hqnnw(NamedGroup p0);
    }
}
