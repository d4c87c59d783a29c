using Rebex.Net;
using System;

namespace pririvia
{
    internal interface AgentMessage : IDisposable
    {
        void cmpkk();
        void gfbyy(SshAuthenticationAgentType p0, int p1);
        int bnwuh(tzply<byte> p0);
        int yvjfz(tzply<byte> p0);
    }
}
