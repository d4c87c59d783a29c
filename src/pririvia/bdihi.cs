/*
 * Extends ctfry with four factories keyed by StandardCipherSuite and nuyfi. Two yield isycf and
 * two yield IWriteIVSetter, each pair with and without a RecordProtectorState.
 */
using Rebex.Net.Tls13;
using System;

namespace pririvia
{
    internal interface bdihi : ctfry, IDisposable
    {
        isycf mkfon(StandardCipherSuite p0, nuyfi p1, RecordProtectorState p2);
        isycf kdheu(StandardCipherSuite p0, nuyfi p1);
        IWriteIVSetter ecgfz(StandardCipherSuite p0, nuyfi p1, RecordProtectorState p2);
        IWriteIVSetter udkbx(StandardCipherSuite p0, nuyfi p1);
    }
}
