/*
 * Lists elliptic curves by numeric code; each short-named member aliases a named one, so 23 is
 * Secp256r1 and 29 is X25519.
 */
namespace pririvia
{
    internal enum NamedCurve
    {
        xkbyb = 23,
        fwgcz = 24,
        lwiez = 25,
        nsgkr = 26,
        xiwtw = 27,
        oqkvp = 28,
        cojnw = 29,
        BrainpoolP256r1 = 26,
        BrainpoolP384r1 = 27,
        BrainpoolP512r1 = 28,
        Secp256r1 = 23,
        Secp384r1 = 24,
        Secp521r1 = 25,
        X25519 = 29
    }
}
