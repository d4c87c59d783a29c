/*
 * Disposable contract that builds a PskSessionTicket, and maps tickets plus a byte slice and an
 * rbyea to kvpwl values.
 */
using System;

namespace pririvia
{
    internal interface dwtin : IDisposable
    {
        PskSessionTicket nbztm(uccni p0, KeyScheduleResult p1, yfvkm p2);
        OneOrMany<kvpwl> zmbkm(OneOrMany<PskSessionTicket> p0, ArraySlice<byte> p1, rbyea p2);
    }
}
