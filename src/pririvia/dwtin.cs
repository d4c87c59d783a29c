using System;

namespace pririvia
{
    internal interface dwtin : IDisposable
    {
        pnjfi nbztm(uccni p0, jpvze p1, yfvkm p2);
        jxaao<kvpwl> zmbkm(jxaao<pnjfi> p0, tzply<byte> p1, rbyea p2);
    }
}
