/*
 * Enumerates twenty int-backed handshake state identifiers numbered consecutively from 0 to 19,
 * with no aliases, so each value names exactly one state.
 */
namespace pririvia
{
    internal enum HandshakeStateId : int
    {
        voeog = 0,
        yowin = 1,
        vzwmw = 2,
        ywywh = 3,
        fdkwt = 4,
        fxjnp = 5,
        ajdgb = 6,
        qmhch = 7,
        opdko = 8,
        yruqt = 9,
        etsbo = 10,
        epavb = 11,
        rwnqh = 12,
        bfmgo = 13,
        tsset = 14,
        vlthb = 15,
        fkpnd = 16,
        efqep = 17,
        uwerr = 18,
        qfxoc = 19
    }
}
