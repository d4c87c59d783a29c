using System;

namespace pririvia
{
    internal interface dwtin : IDisposable
    {
        pnjfi nbztm(uccni p0, jpvze p1, yfvkm p2);
        OneOrMany<kvpwl> zmbkm(OneOrMany<pnjfi> p0, tzply<byte> p1, rbyea p2);
    }
}
