/*
 * Int enum of nineteen sparse, ascending values from 2 to 267 with no zero member, so an unset
 * field holds an unnamed 0.
 */
namespace pririvia
{
    internal enum ebury : int
    {
        atuvj = 2,
        ehhkw = 3,
        oaina = 5,
        hotjn = 6,
        hxwxb = 18,
        wlder = 25,
        sxndy = 29,
        iayze = 30,
        cbttw = 32,
        esphd = 39,
        wwdtw = 80,
        uawrm = 87,
        ykmqo = 110,
        erbyj = 112,
        wjzpb = 123,
        vlivs = 145,
        rebhr = 183,
        gzvxz = 206,
        fxquw = 267
    }
}
