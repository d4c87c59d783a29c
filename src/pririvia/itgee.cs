/*
 * Single async operation whose one argument is a uiixp.
 */
using System.Threading.Tasks;

namespace pririvia
{
    internal interface itgee
    {
        Task tghpu(uiixp p0);
    }
}
