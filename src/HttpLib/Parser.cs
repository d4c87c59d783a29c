/*
 * Wraps either a Stream or a fixed byte segment as a bvoun through two static factory methods.
 * Each wrapper reports its length and whether it is a carrier or null, and gives back a
 * uwjic<byte> from ToVector. The streaming wrapper hands back the stream itself when it is a gmfka
 * and otherwise wraps it with AsSegmentSource. The fixed wrapper serves as its own uwjic<byte>.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using pririvia;

namespace HttpLib
{
    using HP = System.ArraySegment<byte>;

    class Parser
    {
        /// <summary>
        /// Chunk size of 16384 bytes, passed both to AsSegmentSource and to ForEachChunkAsync.
        /// </summary>
        private const int BUFSIZE = 16384;

        public static bvoun StreamingBorrow(Stream stream)
        {
            return new StreamingBorrowProducer(stream);
        }

        public static bvoun FixedBorrow(HP sg) // array segment
        {
            return new FixedBorrowProducer(sg);
        }

        private class StreamingBorrowProducer : bvoun
        {
            private readonly Stream innerStream;

            public bool IsCarrier { get { return innerStream is gmfka; } }
            /// <summary>
            /// Delegates to Stream.Length, which throws NotSupportedException for streams that
            /// cannot seek.
            /// </summary>
            public long Length { get { return innerStream.Length; } }

            /// <summary>
            /// A reference comparison, so only the shared Stream.Null instance counts as null.
            /// </summary>
            public bool IsNull { get { return innerStream == System.IO.Stream.Null; } }

            public uwjic<byte> ToVector()
            {
                var vector = innerStream as gmfka;
                return (vector != null)
                    ? vector
                    : innerStream.AsSegmentSource(BUFSIZE);
            }

            public StreamingBorrowProducer(Stream stream)
            {
                innerStream = stream;
            }
        }

        private class FixedBorrowProducer : bvoun, uwjic<byte>
        {
            private readonly HP segment;
            
            public bool IsCarrier { get { return true; } }
            /// <summary>
            /// The segment's Count, not the length of the array behind it.
            /// </summary>
            public long Length { get { return segment.Count; } }

            /// <summary>
            /// Reports false even for a segment whose Count is 0.
            /// </summary>
            public bool IsNull { get { return false; } }

            public uwjic<byte> ToVector()
            {
                return this;
            }

            Task uwjic<byte>.CopyToAsync(Func<HP, object, Task> handler, object state)
            {
                // Passes the handler, its state and BUFSIZE to ForEachChunkAsync and returns that
                // task.
                return segment.ForEachChunkAsync(handler, state, BUFSIZE);
            }

            public FixedBorrowProducer(HP p0)
            {
                segment = p0;
            }
        }
    }
}
