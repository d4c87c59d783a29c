/*
 * Four int values numbered 0 to 3; uplox is the default.
 */
namespace pririvia
{
    internal enum irviq : int
    {
        uplox = 0,
        xcpqo = 1,
        spkwf = 2,
        vgvlq = 3
    }
}
