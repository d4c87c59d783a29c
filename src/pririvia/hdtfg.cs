/*
 * Extends nwxne with a SecurityCritical method that takes an Action.
 */
using System;

namespace pririvia
{
    internal interface hdtfg : nwxne
    {
        [System.Security.SecurityCritical]
        void lhjzl(Action p0);
    }
}
