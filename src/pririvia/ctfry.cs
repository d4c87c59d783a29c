/*
 * Disposable per-suite lookup. For each StandardCipherSuite it returns a tzwar, a bool, a cjfch, a
 * MessageLength and a HashingAlgorithmId, and epfgj lists the suites as an ArraySlice.
 */
using MessageLength = Rebex.Net.Tls13.MessageLength;
using HashingAlgorithmId = Rebex.Security.Cryptography.HashingAlgorithmId;
using Rebex.Net.Tls13;
using System;

namespace pririvia
{
    internal interface ctfry : IDisposable
    {
        tzwar hmqdg(StandardCipherSuite p0);
        bool wblye(StandardCipherSuite p0);
        cjfch yfnut(StandardCipherSuite p0);
        MessageLength zvard(StandardCipherSuite p0);
        HashingAlgorithmId vagyn(StandardCipherSuite p0);
        ArraySlice<StandardCipherSuite> epfgj();
    }
}
