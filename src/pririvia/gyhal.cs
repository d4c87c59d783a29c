/*
 * Exposes a settable int, string and DecompressionMethods value, plus a read-only
 * CancellationTokenSource and Logger. It also has three void methods: one takes a bool, one takes
 * a string with an Exception, and one takes nothing.
 */
using System;
using System.Net;
using System.Threading;

namespace pririvia
{
    internal interface gyhal
    {
        int gqfus
        {
            get; 
            set; 
        }
        CancellationTokenSource wbszu
        {
            get;
        }
        string btmaq
        {
            get; 
            set; 
        }
        DecompressionMethods ozotm
        {
            get; 
            set; 
        }
        Logger zghxk
        {
            get; 
        }
        void fkydn(bool p0);
        void pljeb(string p0, Exception p1);
        void qzglk();
    }
}
