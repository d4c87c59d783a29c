/*
 * Two async operations, one taking an object argument and one taking none.
 */
using System.Threading.Tasks;

namespace pririvia
{
    internal interface fmjpz
    {
        Task lkdtz(object p0);
        Task hqtwz();
    }
}
