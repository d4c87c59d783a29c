/*
 * Atomic compare-and-swap over a pzbdq state kept as an int. maref reports the previous value,
 * rnkhw reports only success, and oixwe throws on a mismatch.
 */
using System;
using System.Threading;

namespace pririvia
{
    /// <summary>
    /// Holds a state value that is changed atomically.
    /// </summary>
    internal struct btrss
    {
        // Stored as an int because Interlocked works on Int32 values.
        private int state;


        public pzbdq maber
        {
            get { return (pzbdq)state; }
        }


        public bool maref(pzbdq newState, pzbdq comparisonState, out pzbdq exchangedState)
        {
            // Example: with state A, maref(B, A) stores B, returns true and reports A. With state
            // C, it leaves C in place, returns false and reports C.
            exchangedState = (pzbdq)Interlocked.CompareExchange(ref state, (int)newState, (int)comparisonState);
            return exchangedState == comparisonState;
        }


        public bool rnkhw(pzbdq newState, pzbdq comparisonState)
        {
            pzbdq previousState;
            return maref(newState, comparisonState, out previousState);
        }


        public void oixwe(pzbdq newState, pzbdq comparisonState)
        {
            pzbdq previousState;
            if (!maref(newState, comparisonState, out previousState))
                throw new InvalidOperationException("Unexpected state.");
        }
    }
}
