/*
 * Flags enum in which xcgrb (111) combines wdlkj, lonpu, kmdcz, iogui, roksd and jqnsz, leaving
 * out bvqwf (16).
 */
using System;

namespace pririvia
{
    [Flags]
    internal enum jlhdt : int
    {
        wdlkj = 1,
        lonpu = 2,
        kmdcz = 4,
        iogui = 8,
        bvqwf = 16,
        roksd = 32,
        jqnsz = 64,
        xcgrb = 111
    }
}
