/*
 * Gives streams Task-based reads, writes and disposal. Each read or write takes one of three
 * paths. A stream that reports its own async support is called directly. In-memory streams are
 * read or written synchronously and wrapped in an already finished task. Any other stream goes
 * through BeginRead/BeginWrite with a TaskCompletionSource that carries the stream as its
 * AsyncState; a shared static callback calls the matching End method and completes the task. When
 * the token can be cancelled, the resulting task is passed through TaskTimeout.WithCancellation.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;
using pririvia;

namespace HttpLib.Impl
{
    /// <summary>
    /// Async operations with <see cref="Stream"/>.
    /// </summary>
    internal static class StreamExtensions
    {
        /// <summary>
        /// These static delegates are shared by every Begin call, since each call's state is
        /// carried by its TaskCompletionSource.
        /// </summary>
        private static readonly AsyncCallback ReadCallback = OnReadCompleted;
        private static readonly AsyncCallback WriteCallback = OnWriteCompleted;
        private const string NotAsyncDisposableMessage = "Stream does not support IAsyncDisposable interface.";

        #region AsyncRead

        /// <summary>
        /// Asynchronously reads the bytes from the current stream and writes 
        /// them to <paramref name="buffer" />, starting at 
        /// <paramref name="offset" />.
        /// </summary>
        public static Task<int> AsyncRead(
            this Stream stream,
            byte[] buffer, int offset, int count)
        {
            return AsyncRead(stream, buffer, offset, count, CancellationToken.None);
        }

        /// <summary>
        /// Asynchronously reads the bytes from the current stream and writes 
        /// them to <paramref name="buffer" />, starting at 
        /// <paramref name="offset" />.
        /// </summary>
        public static Task<int> AsyncRead(
            this Stream stream,
            byte[] buffer, int offset, int count,
            CancellationToken cancellationToken)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");

            Task<int> task;

            var ss = stream as AsyncReadStream;
            if (ss != null && ss.SupportsAsyncRead)
            {
                task = ss.ReadAsync(buffer, offset, count, cancellationToken);
            }
            else if ((stream is MemoryStream) || (stream is MemoryBufferStream))
            {
                // The token is checked only once, before the synchronous read. This early return
                // skips the cancellation wrapper below because the task is already finished.
                cancellationToken.ThrowIfCancellationRequested();
                return TaskHelper.FromResult(stream.Read(buffer, offset, count));
            }
            else
            {
                // The stream is stored as the task's AsyncState so that OnReadCompleted can get it
                // back from the promise alone.
                var ar = new TaskCompletionSource<int>(stream);
                stream.BeginRead(buffer, offset, count, ReadCallback, ar);
                task = ar.Task;
            }

            // CancellationToken.None, which the shorter overloads pass, cannot be cancelled, so
            // those calls return the task without the wrapper.
            if (cancellationToken.CanBeCanceled)
                task = TaskTimeout.WithCancellation(task, cancellationToken);

            return task;
        }

        #endregion


        #region AsyncWrite

        /// <summary>
        /// Asynchronously writes a sequence of bytes to the stream.
        /// </summary>
        public static Task AsyncWrite(
            this Stream stream,
            byte[] buffer, int offset, int count)
        {
            return AsyncWrite(stream, buffer, offset, count, CancellationToken.None);
        }

        /// <summary>
        /// Asynchronously writes a sequence of bytes to the stream.
        /// </summary>
        public static Task AsyncWrite(
            this Stream stream,
            byte[] buffer, int offset, int count,
            CancellationToken cancellationToken)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");

            Task task;

            var ss = stream as AsyncWriteStream;
            if (ss != null && ss.SupportsAsyncWrite)
            {
                task = ss.WriteAsync(buffer, offset, count, cancellationToken);
            }
            else if ((stream is MemoryStream) || (stream is MemoryBufferStream))
            {
                cancellationToken.ThrowIfCancellationRequested();
                stream.Write(buffer, offset, count);
                return TaskHelper.CompletedTask;
            }
            else
            {
                var promise = new TaskCompletionSource<pririvia.VoidResult>(stream);
                stream.BeginWrite(buffer, offset, count, WriteCallback, promise);
                task = promise.Task;
            }

            if (cancellationToken.CanBeCanceled)
                task = TaskTimeout.WithCancellation(task, cancellationToken);

            return task;
        }

        #endregion


        #region Callbacks

        static void OnReadCompleted(IAsyncResult ar)
        {
            var promise = ar.AsyncState as TaskCompletionSource<int>;
            var stream = promise.Task.AsyncState as Stream;

            try
            {
                // EndRead returns the number of bytes read, and that number becomes the task's
                // result. A result of 0 is passed on unchanged, so callers detect the end of the
                // stream the same way they would with Read.
                int rez = stream.EndRead(ar);
                promise.TrySetResult(rez);
            }
            catch (Exception ex)
            {
                promise.TrySetException(ex);
            }
        }

        static void OnWriteCompleted(IAsyncResult ar)
        {
            var promise = ar.AsyncState as TaskCompletionSource<pririvia.VoidResult>;
            var stream = promise.Task.AsyncState as Stream;

            try
            {
                stream.EndWrite(ar);
                promise.TrySetResult(pririvia.VoidResult.tayck);
            }
            catch (Exception ex)
            {
                // A failure from EndWrite faults the task instead of propagating out of the
                // callback.
                promise.TrySetException(ex);
            }
        }

        #endregion


        /// <summary>
        /// Asynchronously releases all resources used by the current 
        /// instance of the <see cref="Stream"/> class.
        /// </summary>
        public static Task AsyncDispose(this Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");

            // Only streams that implement IAsyncDisposable are accepted. Any other stream raises
            // InvalidOperationException rather than falling back to a synchronous Dispose.
            var isa = stream as IAsyncDisposable;
            if (isa == null)
                throw new InvalidOperationException(NotAsyncDisposableMessage);

            // DisposeAsync returns a ValueTask, which AsTask converts so that callers receive a
            // plain Task.
            return isa.DisposeAsync().AsTask();
        }
    }
}
