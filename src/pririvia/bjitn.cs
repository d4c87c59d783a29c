namespace pririvia
{
    internal enum bjitn
    {
        xkbyb = 23,
        fwgcz = 24,
        lwiez = 25,
        nsgkr = 26,
        xiwtw = 27,
        oqkvp = 28,
        cojnw = 29
    }
}
