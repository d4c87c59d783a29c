/*
 * Five int values numbered 0 to 4; ocxzp is the default.
 */
namespace pririvia
{
    internal enum fqokp : int
    {
        ocxzp = 0,
        iocqg = 1,
        ncrqu = 2,
        mldye = 3,
        fqyhw = 4
    }
}
