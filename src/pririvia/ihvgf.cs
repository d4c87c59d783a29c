namespace pririvia
{
    internal enum ihvgf : ushort
    {
        axptm = 0,
        mlyjn = 23,
        vvmof = 24,
        ctfqs = 25,
        ruyck = 29,
        zoeyl = 30,
        ktjcz = 31,
        oqunr = 32,
        mndeg = 33,
        guecz = 256,
        nvbiu = 257,
        tumzy = 258,
        bvmcr = 259,
        zuxsw = 260,
        vcnod = 4588,
        rjlln = 4587,
        bqlpa = 4589
    }
}
