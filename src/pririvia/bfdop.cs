/*
 * Four-value int enum numbered 0 to 3, so spumr is the default.
 */
namespace pririvia
{
    internal enum bfdop
    {
        spumr = 0,
        tiglb = 1,
        hqhcf = 2,
        lvqhm = 3
    }
}
