/*
 * Extends agynz with two async methods over a byte array and two ints, a parameterless task, and a
 * long derived from an nyhax and a long.
 */
using System.Threading.Tasks;

namespace pririvia
{
    internal interface fpdhs : agynz
    {
        Task<int> cnccd(byte[] p0, int p1, int p2);
        Task faxmh(byte[] p0, int p1, int p2);
        Task mrvkl();
        long avvxg(nyhax p0, long p1);
    }
}
