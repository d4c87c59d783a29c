/*
 * Wraps a channel so bytes that were already read ahead reach the caller before any further reads
 * from the wrapped channel. ReceiveAsync consumes the pending segment from the front. Once that
 * segment is empty, every receive goes straight to the inner channel. Sending, shutdown and
 * disposal always pass straight through, so the buffered bytes only affect the receive side.
 */
using System;
using System.Threading.Tasks;
using Rebex.Net;

namespace pririvia
{
    /// <summary>
    /// Channel wrapper that returns already buffered data before reading from the inner channel.
    /// </summary>
    internal class BufferedChannel : ISocketChannel, ervld, dttlb, IDisposable, ytzxs, afufr
    {
        /// <summary>
        /// Every operation except a receive with pending bytes is forwarded to this channel, and
        /// both dispose methods dispose it.
        /// </summary>
        private readonly ISocketChannel _inner;

        /// <summary>
        /// Unread buffered bytes. Offset advances and Count shrinks as they are handed out, and a
        /// Count of zero switches receives to the inner channel.
        /// </summary>
        private ArraySegment<byte> _pending;


        public BufferedChannel(ISocketChannel inner, ArraySegment<byte> pending)
        {
            _inner = inner;
            _pending = pending;
        }

        /// <summary>
        /// Release all resources used by this object.
        /// </summary>
        /// <remarks>
        /// Disposes the inner channel.
        /// </remarks>
        public void Dispose()
        {
            _inner.Dispose();
        }

        /// <summary>
        /// Close the object and dispose all resources used by the object asynchronously.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Closes the connection and releases all resources.   The method returns immediately, the resources are released in the background.
        /// When the asynchronous operation finishes, <see cref="T:System.Threading.Tasks.Task"/> object returned from this method contains
        /// the details on an exception, if any.
        /// </para></remarks>
        public Task DisposeAsync()
        {
            return _inner.DisposeAsync();
        }

        /// <summary>
        /// Receive data from the remote host.
        /// </summary>
        /// <param name="data">
        /// A buffer to store the received data.
        /// </param>
        /// <remarks>
        /// <para>
        /// Buffered data is returned first; after that, data is received from the inner channel.
        /// When the operation finishes, <see cref="T:System.Threading.Tasks.Task"/> object returned from this method contains
        /// either the details on an exception or the number of bytes received.
        /// </para></remarks>
        public Task<int> ReceiveAsync(ArraySegment<byte> data)
        {
            if (_pending.Count > 0)
            {
                // A receive with pending bytes returns at most what is buffered and never also
                // reads from the inner channel, so a large buffer may come back only partly
                // filled. Example: 10 pending bytes and a 4-byte buffer copy 4 and leave 6 pending
                // at Offset + 4. A zero-length buffer returns 0 and leaves the pending bytes
                // untouched.
                int num = Math.Min(_pending.Count, data.Count);
                Array.Copy(_pending.Array, _pending.Offset, data.Array, data.Offset, num);
                _pending = new ArraySegment<byte>(_pending.Array, _pending.Offset + num, _pending.Count - num);
                // The count is wrapped by TaskHelper.FromResult<int> without any call to the inner channel.
                return TaskHelper.FromResult<int>(num);
            }
            return _inner.ReceiveAsync(data);
        }

        /// <summary>
        /// Send a data to the remote host.
        /// </summary>
        /// <param name="data">
        /// A buffer of data to send.
        /// </param>
        /// <remarks>
        /// <para>
        /// Sends the data to the remote host.  The method returns immediately, the data is sent in the background.
        /// When the asynchronous operation finishes, <see cref="T:System.Threading.Tasks.Task"/> object returned from this method contains
        /// either the details on an exception or the number of bytes sent.
        /// </para></remarks>
        public Task<int> SendAsync(ArraySegment<byte> data)
        {
            return _inner.SendAsync(data);
        }

        /// <summary>
        /// Close the communication for sending, meaning no data will be sent (but may be received).
        /// </summary>
        /// <remarks>
        /// <para>
        /// Closes the communication for sending.  It is used to mark the end of communication.  The method returns
        /// immediately, the operation is finished in the background.  When the operation finishes, <see cref="T:System.Threading.Tasks.Task"/> object returned from this method contains
        /// the details on an exception, if any.
        /// </para></remarks>
        public Task ShutdownAsync()
        {
            return _inner.ShutdownAsync();
        }
    }
}
