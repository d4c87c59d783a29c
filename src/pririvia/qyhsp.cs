/*
 * Chooses hash services for TLS 1.3 cipher suites. Two tables map each of the five listed suites
 * to its hash: SHA-384 for TLS_AES_256_GCM_SHA384 and SHA-256 for the other four. One table yields
 * a new aifke per call and the other yields the bare algorithm id. Every public method first calls
 * qgmsh, so after Dispose each of them goes to ThrowHelper.ThrowObjectDisposed.
 */
using System;
using System.Collections.Generic;
using Rebex.Net.Tls13;
using Rebex.Security.Cryptography;

namespace pririvia
{
    internal class qyhsp : utdfx, IDisposable
    {
        private const string UnsupportedCipherSuiteMessage = "Could not create Hash service. Unsupported cipher suite {0}.";
        /// <summary>
        /// Each factory builds a new algorithm and a new aifke on every call, so the services
        /// handed out never share hashing state.
        /// </summary>
        private readonly Dictionary<StandardCipherSuite, Func<retps>> hashServiceFactories;
        /// <summary>
        /// Must list the same suites as hashServiceFactories, because ifikb checks only the factory
        /// table while tnkwd reads this one.
        /// </summary>
        private readonly Dictionary<StandardCipherSuite, HashingAlgorithmId> hashAlgorithmIds;
        private bool disposed;

        public qyhsp()
        {
            hashServiceFactories = new Dictionary<StandardCipherSuite, Func<retps>>
            {
                {
                    StandardCipherSuite.TLS_AES_256_GCM_SHA384,
                    () => CreateHashService(HashingAlgorithmId.SHA384)
                },
                {
                    StandardCipherSuite.TLS_AES_128_GCM_SHA256,
                    () => CreateHashService(HashingAlgorithmId.SHA256)
                },
                {
                    StandardCipherSuite.TLS_AES_128_CCM_8_SHA256,
                    () => CreateHashService(HashingAlgorithmId.SHA256)
                },
                {
                    StandardCipherSuite.TLS_AES_128_CCM_SHA256,
                    () => CreateHashService(HashingAlgorithmId.SHA256)
                },
                {
                    StandardCipherSuite.TLS_CHACHA20_POLY1305_SHA256,
                    () => CreateHashService(HashingAlgorithmId.SHA256)
                }
            };
            hashAlgorithmIds = new Dictionary<StandardCipherSuite, HashingAlgorithmId>
            {
                {
                    StandardCipherSuite.TLS_AES_256_GCM_SHA384,
                    HashingAlgorithmId.SHA384
                },
                {
                    StandardCipherSuite.TLS_AES_128_GCM_SHA256,
                    HashingAlgorithmId.SHA256
                },
                {
                    StandardCipherSuite.TLS_AES_128_CCM_8_SHA256,
                    HashingAlgorithmId.SHA256
                },
                {
                    StandardCipherSuite.TLS_AES_128_CCM_SHA256,
                    HashingAlgorithmId.SHA256
                },
                {
                    StandardCipherSuite.TLS_CHACHA20_POLY1305_SHA256,
                    HashingAlgorithmId.SHA256
                }
            };
            disposed = false;
        }
        
        public retps setbd(StandardCipherSuite cipherSuite) {
            qgmsh();

            // An unsupported suite produces a Tls13Exception whose message names the suite.
            if (!hashServiceFactories.TryGetValue(cipherSuite, out var value)) {
                throw new Tls13Exception(StringUtil.Format(UnsupportedCipherSuiteMessage, cipherSuite));
            }

            return value();
        }

        /// <summary>
        /// Builds a service straight from a hash id, with no cipher-suite lookup.
        /// </summary>
        public retps uncgc(HashingAlgorithmId hashAlgorithmId) {
            qgmsh();
            return new aifke(hashAlgorithmId, new HashingAlgorithm(hashAlgorithmId));
        }

        public bool ifikb(StandardCipherSuite cipherSuite) {
            qgmsh();
            return hashServiceFactories.ContainsKey(cipherSuite);
        }

        /// <summary>
        /// Returns a new algorithm that this class keeps no reference to.
        /// </summary>
        public HashingAlgorithm eeugk(HashingAlgorithmId hashAlgorithmId) {
            qgmsh();
            return CreateHashAlgorithm(hashAlgorithmId);
        }

        public HashingAlgorithmId tnkwd(StandardCipherSuite cipherSuite) {
            qgmsh();
            // Uses the Dictionary indexer, so a suite missing from the table throws
            // KeyNotFoundException rather than the Tls13Exception that setbd gives.
            return hashAlgorithmIds[cipherSuite];
        }

        public void Dispose() {
            if (disposed) {
                return;
            }

            jrzkb(disposing: true);
            disposed = true;
        }

        /// <summary>
        /// Only the factory table is cleared. The disposed flag set in Dispose is what blocks later
        /// calls.
        /// </summary>
        protected void jrzkb(bool disposing) {
            if (disposing) {
                hashServiceFactories.Clear();
            }
        }

        /// <summary>
        /// Virtual, so a subclass can change the disposed check that every public method runs
        /// first.
        /// </summary>
        protected virtual void qgmsh() {
            if (disposed) {
                ThrowHelper.ThrowObjectDisposed(GetType());
            }
        }

        private static retps CreateHashService(HashingAlgorithmId hashAlgorithmId) {
            HashingAlgorithm hashingAlgorithm = CreateHashAlgorithm(hashAlgorithmId);
            return new aifke(hashAlgorithmId, hashingAlgorithm);
        }

        private static HashingAlgorithm CreateHashAlgorithm(HashingAlgorithmId hashAlgorithmId) {
            return new HashingAlgorithm(hashAlgorithmId);
        }
    }
}
