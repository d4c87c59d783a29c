/*
 * Five-value int enum numbered 0 to 4; vsiww is the default.
 */
namespace pririvia
{
    internal enum cwqph : int
    {
        vsiww = 0,
        idhpa = 1,
        gmivi = 2,
        kuixy = 3,
        rjrop = 4
    }
}
