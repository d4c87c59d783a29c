/*
 * Holds signing context options: a context string, a pre-absorbed flag and a signature type, all
 * fixed at construction. kdeqa packs the flag and the type into a bit mask.
 */
using System;
using Rebex.Security.Cryptography;

namespace pririvia
{
    /// <summary>
    /// Represents signing context parameters.
    /// </summary>
    internal class juwta
    {
        /// <summary>
        /// Uses a new GUID string as the context, so every instance made this way has a different
        /// context.
        /// </summary>
        public juwta() : this(System.Guid.NewGuid().ToString()) { }
        public juwta(string context) : this(context, false, uqmab.ioloy) { }
        public juwta(string context, uqmab sigType) : this(context, false, sigType) { }
        public juwta(string context, bool absorbedContextForSigning, uqmab sigType)
        {
            this.dajks = context;
            this.bzuqz = absorbedContextForSigning;
            this.crrek = sigType;
        }

        private string containedContext;
        public string dajks { get { return this.containedContext; } private set { this.containedContext = value; } }

        private bool preAbsorbedContext;
        public bool bzuqz { get { return this.preAbsorbedContext; } private set { this.preAbsorbedContext = value; } }

        private uqmab signingType;
        public uqmab crrek { get { return this.signingType; } private set { this.signingType = value; } }

        public bool uiduy { get { return this.crrek == uqmab.kmovr; } }

        /// <summary>
        /// Example: bzuqz true and crrek equal to kmovr give 512 | 32 = 544. Neither gives 0.
        /// </summary>
        public uint kdeqa()
        {
            uint result = 0;
            result = this.bzuqz ? result | 512u : result;
            result = this.crrek == uqmab.kmovr ? result | 32u : result;
            return result;
        }
    }
}
