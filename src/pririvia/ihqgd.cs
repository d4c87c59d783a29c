/*
 * Extends gquqe with read-only properties: a DateTime, two longs, a string and an nqusj.
 */
using System;

namespace pririvia
{
    internal interface ihqgd : gquqe
    {
        DateTime qyrzb
        {
            get; 
        }
        long fwpjy
        {
            get; 
        }
        long fwpfw
        {
            get; 
        }
        string peixx
        {
            get; 
        }
        nqusj vaztr
        {
            get; 
        }

    }
}
