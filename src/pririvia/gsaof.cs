/*
 * Int enum with gaps, holding 0, 1, 3, 4, 5, 6 and 15.
 */
namespace pririvia
{
    internal enum gsaof : int
    {
        blutz = 0,
        znyzk = 1,
        wszhi = 3,
        pifdt = 4,
        rsvrd = 5,
        nuouh = 6,
        lmgaw = 15
    }
}
