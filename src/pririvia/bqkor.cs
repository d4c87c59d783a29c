/*
 * Typed get and set of a value addressed by an object and a string.
 */
namespace pririvia
{
    internal interface bqkor
    {
        T heblm<T>(object p0, string p1);
        void plvfw<T>(object p0, string p1, T p2);
    }
}
