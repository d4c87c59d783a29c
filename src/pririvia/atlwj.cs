/*
 * Declares a disposable contract whose six methods each yield a HandshakeState. Four build one
 * from an int, a Logger and, in two of them, an ijnsf; the other two take an existing state and a
 * HandshakeStateId.
 */
using System;

namespace pririvia
{
    internal interface atlwj : IDisposable
    {
        HandshakeState fznsz(int p0, Logger p1);
        HandshakeState bgdzj(int p0, Logger p1);
        HandshakeState screr(int p0, ijnsf p1, Logger p2);
        HandshakeState xesto(int p0, ijnsf p1, Logger p2);
        HandshakeState bvmsk(HandshakeState p0, HandshakeStateId p1);
        HandshakeState iobgr(HandshakeState p0, HandshakeStateId p1, ijnsf p2);
    }
}
