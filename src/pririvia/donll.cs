/*
 * Produces an async ccqfx from an ssxpg, a dtxsw, and an iyarf built from an ssxpg and an
 * EndPoint.
 */
using Rebex.Net;
using System.Net;
using System.Threading.Tasks;

namespace pririvia
{
    internal interface donll
    {
        Task<ccqfx> wpkmn(ssxpg p0, bool p1);
        dtxsw tjtbk();
        iyarf labiu(ssxpg p0, EndPoint p1, string p2, string p3);
    }
}
