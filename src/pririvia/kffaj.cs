/*
 * Extends ctfry with four factories keyed by StandardCipherSuite and tkpic. Two yield bchqb and
 * two yield IWriteIVSetter, each pair with and without a RecordProtectorState.
 */
using Rebex.Net.Tls13;
using System;

namespace pririvia
{
    internal interface kffaj :IDisposable, ctfry
    {
        bchqb vcxcd(StandardCipherSuite p0, tkpic p1, RecordProtectorState p2);
        bchqb fxxmg(StandardCipherSuite p0, tkpic p1);
        IWriteIVSetter pgfdf(StandardCipherSuite p0, tkpic p1, RecordProtectorState p2);
        IWriteIVSetter vpzwn(StandardCipherSuite p0, tkpic p1);
    }
}
