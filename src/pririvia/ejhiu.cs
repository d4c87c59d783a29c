/*
 * Flags enum with an empty value, nmhye (0), and one bit, crgbx (1).
 */
using System;

namespace pririvia
{
    [Flags]
    internal enum ejhiu : int
    {
        nmhye = 0,
        crgbx = 1
    }
}
