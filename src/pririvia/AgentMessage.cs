/*
 * Disposable contract configured with an SSH agent type and an integer, and processing byte slices
 * into integer results.
 */
using Rebex.Net;
using System;

namespace pririvia
{
    internal interface AgentMessage : IDisposable
    {
        void cmpkk();
        void gfbyy(SshAuthenticationAgentType p0, int p1);
        int bnwuh(ArraySlice<byte> p0);
        int yvjfz(ArraySlice<byte> p0);
    }
}
