/*
 * Exposes an ISocket and a parameterless method returning a bool.
 */
using Rebex.Net;

namespace pririvia
{
    internal interface iukpf
    {
        bool prrcx();
        ISocket Socket
        {
            get;
        }

    }
}
