/*
 * Three int values numbered 0 to 2; kjfyx is the default.
 */
namespace pririvia
{
    internal enum fczll : int
    {
        kjfyx = 0,
        ezdim = 1,
        vueib = 2
    }
}
