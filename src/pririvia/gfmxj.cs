/*
 * Byte-backed enum of nine consecutive values from 0 to 8; fqvml is the default.
 */
namespace pririvia
{
    internal enum gfmxj : byte
    {
        fqvml = 0,
        uubjw = 1,
        bctku = 2,
        bfoph = 3,
        ovwlj = 4,
        drmvh = 5,
        hhhsx = 6,
        hcxfm = 7,
        fwbki = 8
    }
}
