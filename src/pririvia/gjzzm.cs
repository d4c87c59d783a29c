/*
 * Three int values numbered 0 to 2; sfzep is the default.
 */
namespace pririvia
{
    internal enum gjzzm : int
    {
        sfzep = 0,
        vahsj = 1,
        xvjsh = 2
    }
}
