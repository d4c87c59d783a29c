/*
 * Names the two connection ends; Server and Client alias values 1 and 2.
 */
namespace pririvia
{

    internal enum ConnectionEnd : int
    {
        cnwjg = 0,
        txvgr = 1,
        botwi = 2,
        Server = 1,
        Client = 2
    }
}
