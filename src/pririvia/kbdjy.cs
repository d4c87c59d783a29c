/*
 * Sparse int enum with values from 0 to 65281, declared out of numeric order.
 */
namespace pririvia
{
    internal enum kbdjy : int
    {
        dwdwf = 10,
        koguq = 11,
        uwhdr = 13,
        ikdwa = 65281,
        hprtz = 16,
        defdb = 23,
        pnnbx = 0,
        wtuql = 5,
        bybzk = 43
    }
}
