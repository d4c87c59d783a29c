/*
 * Flags enum in which cupti (48) contains lhrfq (16) and znqem (768) contains abqrr (256).
 */
using System;

namespace pririvia
{
    [Flags]
    internal enum drvnp : int
    {
        zpsxm = 1,
        ayxia = 2,
        lhrfq = 16,
        cupti = 48,
        abqrr = 256,
        znqem = 768
    }
}
