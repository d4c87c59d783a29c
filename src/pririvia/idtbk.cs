/*
 * Three int values numbered 0 to 2; ifptz is the default.
 */
namespace pririvia
{
    internal enum idtbk : int
    {
        ifptz = 0,
        cvonn = 1,
        ikojo = 2
    }
}
