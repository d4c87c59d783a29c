/*
 * Seven-value int enum, numbered consecutively from 0 to 6.
 */
namespace pririvia
{
    internal enum bsgrw : int
    {
        pdoyg = 0,
        eqayx = 1,
        wudye = 2,
        oknis = 3,
        moojr = 4,
        bkhny = 5,
        uhplp = 6
    }
}
