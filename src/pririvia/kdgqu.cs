/*
 * Async delegate that takes a target EndPoint and returns a task of hvbio.
 */
using System.Net;
using System.Threading.Tasks;

namespace pririvia
{
    internal delegate Task<hvbio> kdgqu(EndPoint targetEndPoint);
}
