using System;
using System.IO;
using System.Threading.Tasks;

namespace HttpLib
{
    using HP = System.ArraySegment<byte>;

    class Parser
    {
        private const int BUFSIZE = 16384;

        public static Producer StreamingBorrow(Stream stream)
        {
            return new StreamingBorrowProducer(stream);
        }

        public static Producer FixedBorrow(HP sg) // array segment
        {
            return new FixedBorrowProducer(sg);
        }

        private class StreamingBorrowProducer : Producer
        {
            private readonly Stream innerStream;

            public bool IsCarrier { get { return innerStream is VectorStream; } }
            public long Length { get { return innerStream.Length; } }

            public bool IsNull { get { return innerStream == System.IO.Stream.Null; } }

            public Vector<byte> ToVector()
            {
                var vector = innerStream as VectorStream;
                return (vector != null)
                    ? vector
                    : innerStream.ToVector(BUFSIZE);
            }

            public StreamingBorrowProducer(Stream stream)
            {
                innerStream = stream;
            }
        }

        private class FixedBorrowProducer : Producer, Vector<byte>
        {
            private readonly HP segment;
            
            public bool IsCarrier { get { return true; } }
            public long Length { get { return segment.Count; } }

            public bool IsNull { get { return false; } }

            public Vector<byte> ToVector()
            {
                return this;
            }

            Task Vector<byte>.CopyToAsync(Func<HP, object, Task> handler, object state)
            {
                return segment.Parmap(handler, state, BUFSIZE);
            }

            public FixedBorrowProducer(HP p0)
            {
                segment = p0;
            }
        }
    }
}
