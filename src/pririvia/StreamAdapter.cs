/*
 * Wraps a stream and keeps its own position, so it can report and bound positions even when the
 * wrapped stream cannot seek. For a seekable stream the bound is the wrapped stream's Length.
 * Otherwise the bound is the end recorded when a read returns nothing, and there is no bound while
 * that end is unknown. Read, ReadByte and Write advance the tracked position, while Seek and the
 * Position setter move both the wrapped stream and the tracked position. On close, the wrapped
 * stream is disposed only when the adapter owns it.
 */
using System;
using System.IO;
using Rebex.IO;

namespace pririvia
{
    /// <summary>
    /// Stream-to-Adapter conversion class.
    /// </summary>
    internal class StreamAdapter : StreamBase
    {
        /// <summary>
        /// Stored in _knownLength while no end has been recorded.
        /// </summary>
        private const int UnknownLength = -1;

        private readonly Stream _innerStream;

        private readonly bool _ownsStream;

        private long _position;

        /// <summary>
        /// End position recorded when a read hits end of stream or SetLength is called. Later
        /// writes past it raise it, but only once it is no longer UnknownLength.
        /// </summary>
        private long _knownLength;

        public StreamAdapter(Stream innerStream, bool ownsStream)
        {
            if (innerStream == null)
            {
                throw new ArgumentNullException("innerStream");
            }
            _innerStream = innerStream;
            // A non-seekable stream has no readable Position, so tracking starts at 0.
            _position = _innerStream.CanSeek ? _innerStream.Position : 0L;
            _knownLength = UnknownLength;
            _ownsStream = ownsStream;
        }

        /// <summary>
        /// Determines whether the stream supports reading.
        /// </summary>
        public override bool CanRead => _innerStream.CanRead;

        /// <summary>
        /// Determines whether the stream supports seeking.
        /// </summary>
        public override bool CanSeek => _innerStream.CanSeek;

        /// <summary>
        /// Determines whether the stream supports writing.
        /// </summary>
        public override bool CanWrite => _innerStream.CanWrite;

        /// <summary>
        /// Gets the length in bytes of the stream.
        /// </summary>
        public override long Length => _innerStream.Length;

        /// <summary>
        /// Gets or sets the position within the wrapping stream adapter.  If position is changed, underlying stream is also changed.
        /// </summary>
        public override long Position
        {
            get
            {
                return _position;
            }
            set
            {
                _innerStream.Position = value;
                // Reading back the wrapped stream's Position keeps the tracked value equal to what
                // the stream actually accepted.
                _position = _innerStream.Position;
            }
        }

        /// <summary>
        /// Gets the underlying stream.
        /// </summary>
        internal Stream InnerStream => _innerStream;

        /// <summary>
        /// Reads the value of 8-bit unsigned integer from the actual position.
        /// </summary>
        public override int ReadByte()
        {
            if (!IsWithinBounds(_position))
            {
                return -1;
            }
            int num = _innerStream.ReadByte();
            if (num < 0)
            {
                // At end of stream the current position becomes the known length, which bounds
                // later reads on a non-seekable stream.
                _knownLength = _position;
                return num;
            }
            _position++;
            return num;
        }

        /// <summary>
        /// Causes a flush of a write buffers.
        /// </summary>
        public override void Flush()
        {
            _innerStream.Flush();
        }

        /// <summary>
        /// Sets the position of wrapping stream adapter.  If position is changed, underlying stream is also changed.
        /// </summary>
        /// <param name="offset">
        /// A byte offset relative to the origin parameter.
        /// </param>
        /// <param name="origin">
        /// The reference point used to obtain the new position.
        /// </param>
        public override long Seek(long offset, SeekOrigin origin)
        {
            if (!CanSeek)
            {
                if (origin != SeekOrigin.Begin || _knownLength == -1L || offset < _knownLength)
                {
                    throw new NotSupportedException();
                }
                _position = offset;
                return _position;
            }
            // Example for a seekable stream of Length 100: Seek(150, Begin) is out of bounds.
            // ResolveSeek therefore moves the wrapped stream to its end with (0, End), but the
            // tracked position becomes 150, and later reads return 0 because 150 fails
            // IsWithinBounds.
            Tuple<long, SeekOrigin, long> tuple = ResolveSeek(offset, origin);
            _innerStream.Seek(tuple.Item1, tuple.Item2);
            _position = tuple.Item3;
            return _position;
        }

        /// <summary>
        /// Sets the length of the wrapping stream.
        /// </summary>
        /// <param name="value">
        /// The desired length of the current stream in bytes.
        /// </param>
        public override void SetLength(long value)
        {
            _innerStream.SetLength(value);
            // The length is recorded only after the wrapped call returns, so a throwing SetLength
            // leaves the known length unchanged.
            _knownLength = value;
        }

        /// <summary>
        /// Reads number of bytes from underlying stream.
        /// </summary>
        /// <param name="buffer">
        /// An array of bytes. When this method returns, the buffer contains the specified byte array.
        /// </param>
        /// <param name="offset">
        /// The zero-based byte offset in the buffer at which to begin storing the data read from the current stream.
        /// </param>
        /// <param name="count">
        /// The number of bytes to be read from the current stream.
        /// </param>
        public override int Read(byte[] buffer, int offset, int count)
        {
            if (!IsWithinBounds(_position))
            {
                return 0;
            }
            int num = _innerStream.Read(buffer, offset, count);
            // Zero bytes marks end of stream and records the current position as the known length;
            // the position itself does not move.
            if (num <= 0)
            {
                _knownLength = _position;
            }
            else
            {
                _position += num;
            }
            return num;
        }

        /// <summary>
        /// Writes bytes to underlying stream.
        /// </summary>
        /// <param name="buffer">
        /// An array of bytes. This method copies count bytes from buffer to the current stream.
        /// </param>
        /// <param name="offset">
        /// The zero-based byte offset in buffer at which to begin copying bytes to the current stream.
        /// </param>
        /// <param name="count">
        /// The number of bytes to be written to the current stream.
        /// </param>
        public override void Write(byte[] buffer, int offset, int count)
        {
            _innerStream.Write(buffer, offset, count);
            // The position advances by the full count, since Stream.Write writes every byte or
            // throws.
            _position += count;
            if (_knownLength > -1 && _position > _knownLength)
            {
                _knownLength = _position;
            }
        }

        /// <summary>
        /// Closes the wrapping stream.
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();
            // The base close runs first, and the wrapped stream is disposed only when the
            // constructor received ownsStream as true.
            if (_ownsStream)
            {
                _innerStream.Dispose();
            }
        }

        private bool IsWithinBounds(long position)
        {
            // A position equal to the end still counts as in bounds, so a read there reaches the
            // wrapped stream, which then reports end of stream.
            return (CanSeek && position <= Length) || (!CanSeek && (_knownLength == -1 || position <= _knownLength));
        }

        private Tuple<long, SeekOrigin, long> ResolveSeek(long offset, SeekOrigin origin)
        {
            // Targets are resolved against the tracked position, not against the wrapped stream's
            // own Position.
            long num = ComputeTargetPosition(offset, origin);
            if (!IsWithinBounds(num))
            {
                // An out-of-bounds target parks the wrapped stream at its end, while the third
                // item still carries the requested position for the tracked value.
                return Tuple.Create(0L, SeekOrigin.End, num);
            }
            return Tuple.Create(num, SeekOrigin.Begin, num);
        }

        private long ComputeTargetPosition(long offset, SeekOrigin origin)
        {
            long num = _position;
            switch (origin)
            {
                case SeekOrigin.Begin:
                    num = offset;
                    break;
                case SeekOrigin.Current:
                    num += offset;
                    break;
                case SeekOrigin.End:
                    num = Length + offset;
                    break;
            }
            return num;
        }
    }
}
