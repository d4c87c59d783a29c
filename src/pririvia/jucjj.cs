/*
 * Flags enum in which azkqb (1575) is the OR of all six other members.
 */
using System;

namespace pririvia
{
    [Flags]
    internal enum jucjj : int
    {
        qtxcz = 1,
        aaznl = 2,
        oydrf = 4,
        tgvov = 32,
        axlcg = 512,
        mednm = 1024,
        azkqb = 1575
    }
}
