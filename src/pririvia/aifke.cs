/*
 * Keeps a running hash over everything passed to ezudj and also copies those bytes into a memory
 * buffer, so the hash can be read at any point and writing can continue afterwards. Reading oydnr
 * caches the result. The next write drops that cache and replays the buffer into a reset transform
 * before it adds the new bytes. ghdbv copies the buffer into a new instance with its own
 * algorithm, which gives an independent branch of the same byte sequence.
 */
using System;
using System.Diagnostics;
using System.IO;
using Rebex;
using Rebex.Security.Cryptography;

namespace pririvia
{
    internal sealed class aifke : retps, IDisposable {
        /// <summary>
        /// Set up once in the static constructor and shared by every instance. It maps an algorithm
        /// id to the hash of lmhsz.ddgmx, and UpdateCachedHash uses it when the buffer is empty.
        /// </summary>
        private static readonly Func<HashingAlgorithmId, yamrj> emptyHashFactory;

        private readonly HashingAlgorithmId hashId;
        private readonly IHashTransform transform;
        private bool disposed;
        private yamrj cachedHash;
        private readonly HashingAlgorithm algorithm;
        private readonly MemoryStream buffer;

        static aifke() {
            emptyHashFactory = ComputeEmptyHash;
            emptyHashFactory = rnjtp.uzfpf<yamrj, HashingAlgorithmId>(emptyHashFactory);
        }

        /// <summary>
        /// Takes ownership of hashAlgorithm: Dispose releases it together with the transform
        /// created from it.
        /// </summary>
        public aifke(HashingAlgorithmId id, HashingAlgorithm hashAlgorithm) {
            if (hashAlgorithm == null) {
                throw new ArgumentNullException("hashAlgorithm");
            }

            hashId = id;
            algorithm = hashAlgorithm;
            buffer = new MemoryStream();
            transform = hashAlgorithm.CreateTransform();
            disposed = false;
        }

        /// <summary>
        /// Only ghdbv calls this constructor. It creates and owns its own algorithm and feeds in
        /// the copied bytes, so the new instance starts where the source stopped. GetBuffer can
        /// return an array longer than the data, so Length bounds the read.
        /// </summary>
        private aifke(HashingAlgorithmId id, MemoryStream content) {
            hashId = id;
            algorithm = new HashingAlgorithm(id);
            buffer = content;
            transform = algorithm.CreateTransform();
            if (content.Length > 0) {
                transform.Process(content.GetBuffer(), 0, (int)content.Length);
            }
            disposed = false;
        }

        public void Dispose() {
            if (disposed) {
                return;
            }

            ReleaseResources(disposing: true);
            disposed = true;
        }

        public void ezudj(ArraySlice<byte> data) {
            ArraySlice<byte> segment = data.tjirn();
            if (!data.IsEmpty) {
                // Once a hash has been read, the transform is reset and replayed from the buffer.
                // It then holds exactly the earlier bytes before the new segment is added.
                if (cachedHash.jfwyu) {
                    cachedHash = default(yamrj);
                    if (buffer.Length > 0) {
                        transform.Reset();
                        transform.Process(buffer.GetBuffer(), 0, (int)buffer.Length);
                    }
                }

                buffer.Write(segment.Array, segment.Offset, segment.Count);
                transform.Process(segment.Array, segment.Offset, segment.Count);
            }
        }

        public yamrj yhlkm => emptyHashFactory(dmcyi);

        public retps ghdbv() {
            MemoryStream memoryStream = new MemoryStream();
            // CopyTo reads from the current position, so the position is rewound and then
            // restored, which leaves the source stream as it was.
            long position = buffer.Position;
            buffer.Position = 0L;
            buffer.CopyTo(memoryStream);
            buffer.Position = position;
            return new aifke(dmcyi, memoryStream);
        }

        public yamrj oydnr {
            get {
                if (!cachedHash.jfwyu) {
                    UpdateCachedHash();
                }

                return cachedHash;
            }
        }

        public HashingAlgorithmId dmcyi => hashId;

        public rzpls yzutt => hemuw.wysfr(algorithm);

        private void ReleaseResources(bool disposing) {
            if (disposing) {
                buffer.Dispose();
                transform.Dispose();
                algorithm.Dispose();
            }
        }

        [Conditional("DEBUG")]
        private void AssertNotDisposed() {
            if (disposed) {
                ThrowHelper.ThrowObjectDisposed(GetType());
            }
        }

        private static yamrj ComputeEmptyHash(HashingAlgorithmId id) {
            using HashingAlgorithm hashingAlgorithm = new HashingAlgorithm(id);
            return new yamrj((ArraySlice<byte>)hashingAlgorithm.ComputeHash(lmhsz.ddgmx), id);
        }

        private void UpdateCachedHash() {
            cachedHash = ((buffer.Length != 0L) ? new yamrj((ArraySlice<byte>)transform.GetHash(), dmcyi) : emptyHashFactory(hashId));
        }
    }
}
