/*
 * Base for server key-exchange handlers. gpqzp stores the hashing algorithm and the identification
 * and KEXINIT values that subclasses feed into their exchange hash. ahvnf handles each incoming
 * key-exchange packet, and rfgyb and tdosf expose the resulting shared secret and exchange hash.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Rebex.Net;
using Rebex.Security.Cryptography;
using Rebex.Net.Protocol;

namespace pririvia {
    internal abstract class dpwzn : ytzxs {
        private const int NotDisposed = 0;

        private const int Disposed = 1;

        protected HashingAlgorithm qscbw;

        protected byte[] augie;

        protected byte[] tflwb;

        protected byte[] bphwr;

        protected byte[] bfobg;

        private int disposeState;

        public abstract byte[] rfgyb { get; }

        public abstract byte[] tdosf { get; }

        public virtual Task gpqzp(HashingAlgorithm hashingAlgorithm, byte[] clientIdentification, byte[] serverIdentification, byte[] clientKexInit, byte[] serverKexInit) {
            arecx(hashingAlgorithm, clientIdentification, serverIdentification, clientKexInit, serverKexInit);
            return TaskHelper.CompletedTask;
        }

        protected void arecx(HashingAlgorithm hashingAlgorithm, byte[] clientIdentification, byte[] serverIdentification, byte[] clientKexInit, byte[] serverKexInit) {
            qscbw = hashingAlgorithm;
            augie = clientIdentification;
            tflwb = serverIdentification;
            bphwr = clientKexInit;
            bfobg = serverKexInit;
        }

        public async Task DisposeAsync() {
            // Interlocked.Increment lets only the first caller, even among concurrent ones, see 1
            // and run rgeup. Every later call pushes the counter to 2 or more and returns at once.
            if (Interlocked.Increment(ref disposeState) == 1) {
                await rgeup().ConfigureAwait(false);
                GC.SuppressFinalize(this);
            }
        }

        protected virtual Task rgeup() {
            return TaskHelper.ZeroDelay;
        }

        /// <summary>
        /// Calls to nyzin are dropped from builds without the DEBUG symbol, so this disposal check
        /// runs only in debug builds.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        protected void nyzin() {
            if (disposeState >= 1) {
                throw new ObjectDisposedException("Negotiation");
            }
        }

        public abstract Task<bool> ahvnf(PacketType packetType, PacketStream buffer);
    }
}
