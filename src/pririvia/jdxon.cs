/*
 * Extends ctfry with four factories keyed by StandardCipherSuite and nuyfi. Two yield jvepg and
 * two yield IReadIVSetter, each pair with and without a RecordProtectorState.
 */
using Rebex.Net.Tls13;
using System;

namespace pririvia
{
    internal interface jdxon : IDisposable, ctfry
    {
        jvepg isfch(StandardCipherSuite p0, nuyfi p1, RecordProtectorState p2);
        jvepg fnrjj(StandardCipherSuite p0, nuyfi p1);
        IReadIVSetter capjx(StandardCipherSuite p0, nuyfi p1, RecordProtectorState p2);
        IReadIVSetter emrck(StandardCipherSuite p0, nuyfi p1);
    }
}
