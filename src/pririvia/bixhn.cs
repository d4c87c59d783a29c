using nkpvi = Rebex.Net.HandshakeType;
using Rebex.Net.Tls13;

namespace pririvia
{
    internal interface bixhn
    {
        bool ppyfa(kpxxc p0, kpxxc p1, nkpvi p2);
        bool nkwbo(nzyoa p0, nzyoa p1, nkpvi p2);
        bool fqlqr(nzyoa p0, nzyoa p1, hzdzu p2);
    }
}
