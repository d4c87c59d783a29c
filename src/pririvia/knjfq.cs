/*
 * Two int values: schci is 0 and the default, and yyihf is 1.
 */
namespace pririvia
{
    internal enum knjfq : int
    {
        schci = 0,
        yyihf = 1
    }
}
