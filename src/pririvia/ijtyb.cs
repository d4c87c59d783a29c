/*
 * Int values 1 to 5 with no zero member, so the default value, 0, is unnamed.
 */
namespace pririvia
{
    internal enum ijtyb : int
    {
        phsnw = 1,
        xwfyv = 2,
        dlzic = 3,
        iyqbb = 4,
        kjomp = 5
    }
}
