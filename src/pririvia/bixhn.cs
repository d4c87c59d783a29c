/*
 * Three bool checks on a pair of handshake states or state ids, tested against a HandshakeType or
 * a Tls13HandshakeMessage.
 */
using HandshakeType = Rebex.Net.HandshakeType;
using Rebex.Net.Tls13;

namespace pririvia
{
    internal interface bixhn
    {
        bool ppyfa(HandshakeStateId p0, HandshakeStateId p1, HandshakeType p2);
        bool nkwbo(HandshakeState p0, HandshakeState p1, HandshakeType p2);
        bool fqlqr(HandshakeState p0, HandshakeState p1, Tls13HandshakeMessage p2);
    }
}
