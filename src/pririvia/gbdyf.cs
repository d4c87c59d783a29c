/*
 * Flags enum of 25 single-bit values covering bits 0 to 14, 16 to 23, and 25 to 26. Because no two
 * members share a bit, any combination ORs without overlap. Bits 15 and 24 have no name, so a
 * value read back may carry bits that no member describes.
 */
using System;

namespace pririvia
{
    [Flags]
    internal enum gbdyf : int
    {
        kzjks = 1,
        oneqc = 2,
        jwopz = 4,
        gjhju = 8,
        mgkux = 16,
        acmhv = 32,
        zpcki = 64,
        vziuc = 128,
        kbgkb = 256,
        knlub = 512,
        dstdg = 1024,
        xyoja = 2048,
        ejifv = 4096,
        zymkc = 8192,
        amdqn = 16384,
        qumes = 65536,
        spmnb = 131072,
        yccds = 262144,
        zrgwp = 524288,
        ibiyy = 1048576,
        xpstl = 2097152,
        iiwuj = 4194304,
        xallx = 8388608,
        lehzd = 33554432,
        csuwj = 67108864
    }
}
