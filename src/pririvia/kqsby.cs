/*
 * Flags enum in which vemcb means no bits, plus the single bits 1, 2 and 4.
 */
using System;

namespace pririvia
{
    [Flags]
    internal enum kqsby : int
    {
        vemcb = 0,
        eycvf = 1,
        smfna = 2,
        ejsax = 4
    }
}
