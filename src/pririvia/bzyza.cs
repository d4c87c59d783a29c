/*
 * Flags enum made of the eight low-byte bits, 1 to 128, plus bit 15, which is 32768.
 */
using System;

namespace pririvia
{
    [Flags]
    internal enum bzyza
    {
        hmbvo = 128,
        umanp = 64,
        rorsu = 32,
        vftdi = 16,
        xfpvf = 8,
        cizjb = 4,
        jbuav = 2,
        ukonx = 1,
        xydtr = 32768
    }
}
