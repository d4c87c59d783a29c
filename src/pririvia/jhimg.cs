/*
 * Four int values numbered 0 to 3; oqfrx is the default.
 */
namespace pririvia
{
    internal enum jhimg : int
    {
        oqfrx = 0,
        bbsac = 1,
        wnlol = 2,
        djkrs = 3
    }
}
