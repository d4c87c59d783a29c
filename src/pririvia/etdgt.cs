/*
 * Six consecutive int values from 0 to 5; rwscu is the default.
 */
namespace pririvia
{
    internal enum etdgt : int
    {
        rwscu = 0,
        qwvbt = 1,
        pflss = 2,
        ctbps = 3,
        zlhko = 4,
        ypuvx = 5
    }
}
