using System;

namespace pririvia
{
    internal interface atlwj : IDisposable
    {
        nzyoa fznsz(int p0, Logger p1);
        nzyoa bgdzj(int p0, Logger p1);
        nzyoa screr(int p0, ijnsf p1, Logger p2);
        nzyoa xesto(int p0, ijnsf p1, Logger p2);
        nzyoa bvmsk(nzyoa p0, kpxxc p1);
        nzyoa iobgr(nzyoa p0, kpxxc p1, ijnsf p2);
    }
}
