/*
 * Write-only stream that forwards each written block to a consumer callback, one block at a time.
 * The consumer calls CopyToAsync with its callback; CopyToAsync completes readerSignal (exposed as rogfu) and
 * then waits on writerSignal (kqjuw). Each WriteAsync takes writeLock, checks the byte count
 * against contentLength, invokes the callback and waits for it to finish. Disposal through OnDisposeAsync
 * cancels pending writes, clears the callback under the same lock and signals writerSignal,
 * recording a failure when fewer bytes arrived than declared. bxref disposes and then rethrows
 * that failure.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Rebex.Net;

namespace pririvia
{
    /// <summary>
    /// Implements a write-only Stream that hands each written block directly
    /// to the consumer uploading the body of an HTTP request.
    /// </summary>
    internal sealed class lfkjv : StreamBase, bvoun, uwjic<byte>, AsyncWriteStream
    {
        private const string zyzoj = "Unable to upload more data than the specified ContentLength.";

        private readonly Nullable<long> contentLength;
        /// <summary>
        /// disposeSource is cancelled on disposal. cancellationSource is either that same object or
        /// a source linked to it and to the caller's token, so both disposal and the caller can
        /// cancel writes.
        /// </summary>
        private readonly CancellationTokenSource disposeSource, cancellationSource;

        /// <summary>
        /// Counts only blocks whose callback completed; it is compared against contentLength on
        /// each write and on disposal.
        /// </summary>
        private long bytesWritten;
        private volatile Exception failure;

        // Callback
        private object callbackState;
        /// <summary>
        /// Stored by CopyToAsync and cleared by OnDisposeAsync; a null value makes WriteAsync throw
        /// ObjectDisposedException.
        /// </summary>
        private Func<ArraySegment<byte>, object, Task> callback;

        // Consumer (reader) side
        private readonly TaskSource<object> readerSignal;

        // Producer (writer) side
        private readonly TaskSource<object> writerSignal;

        // To make sure that we do not perform concurrent accesses to the connection.
        private readonly CleanupHelper writeLock;


        bool bvoun.IsCarrier
        {
            get { return false; }
        }

        long bvoun.Length
        {
            get { throw new NotSupportedException(); }
        }

        bool bvoun.IsNull
        {
            get { return false; }
        }

        /// <summary>
        /// The consumer interface is this stream itself, so CopyToAsync below is the uploader's entry
        /// point.
        /// </summary>
        uwjic<byte> bvoun.ToVector()
        {
            return this;
        }

        public Task rogfu
        {
            get { return readerSignal.Task; }
        }

        public Task kqjuw
        {
            get { return writerSignal.Task; }
        }

        public lfkjv(long size, CancellationToken cancellationToken)
        {
            // A negative size means no declared length, which turns off both length checks.
            // Example: with size 10, writes of 6 and 4 succeed, and a further write of 1 fails.
            contentLength = size >= 0 ? new Nullable<long>(size) : null;
            readerSignal = new TaskSource<object>();
            writerSignal = new TaskSource<object>();

            writeLock = new CleanupHelper();

            // When the caller's token cannot be cancelled, one source serves both roles, which is
            // why OnDisposeAsync disposes disposeSource separately only when the two differ.
            disposeSource = cancellationSource = new CancellationTokenSource();
            if (cancellationToken.CanBeCanceled)
                cancellationSource = CancellationTokenSource.CreateLinkedTokenSource(disposeSource.Token, cancellationToken);
        }


        // Sets an exception, but will not overwrite an existing exception.
        internal void fmgng(Exception exception)
        {
            // The first recorded exception wins; later calls keep it.
            failure = failure ?? exception;
        }


        /// <summary>
        /// Runs on the consumer side and completes only when writerSignal is signalled in OnDisposeAsync, so
        /// the consumer stays inside this call for the whole upload.
        /// </summary>
        async Task uwjic<byte>.CopyToAsync(Func<ArraySegment<byte>, object, Task> cb, object state)
        {
            // Set the callback parameters.
            callbackState = state;
            callback = cb;

            // Signal that we are waiting for data.
            readerSignal.imgfp(null);

            // Wait for the producer/writer to unblock this call.
            await TaskExtensions.ConfigureAwait(writerSignal.Task, false);
        }

        internal async Task bxref()
        {
            // Awaits disposal first so that the failure checked below includes a short-length
            // error set by OnDisposeAsync.
            await TaskExtensions.ConfigureAwait(DisposeAsync(), false);

            if (failure != null)
                throw failure;
        }

        protected override void OnDispose()
        {
            // This is a synchronous wait on purpose.
            TaskExtensions.WaitForResult(OnDisposeAsync());
        }

        protected override async Task<bool> OnDisposeAsync()
        {
            try
            {
                // Cancelling first makes any WriteAsync still waiting for writeLock, or about to
                // call the callback, give up, because its token is linked to disposeSource.
                disposeSource.Cancel();

                // Taken with no token, so disposal waits for a callback already running to
                // complete instead of being cancelled.
                using (await TaskExtensions.ConfigureAwait(writeLock.fnpoa(CancellationToken.None), false))
                {
                    callback = null;

                    // Example: with contentLength 10 and 6 bytes written, an HttpException is
                    // recorded and passed to writerSignal.TrySetException.
                    if (contentLength != null && bytesWritten < contentLength.Value)
                    {
                        failure = new HttpException("More data expected according to the specified ContentLength.", HttpInternal.HttpExceptionStatus.RequestCanceled);
                        writerSignal.TrySetException(failure);
                    }
                    else
                    {
                        // disposes the request buffer
                        writerSignal.TrySetResult(null);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any error while closing still signals writerSignal, here with an HttpException
                // carrying the error message.
                writerSignal.TrySetResult(new HttpException(StringUtil.Format("Http request failed: {0}", ex.Message), HttpInternal.HttpExceptionStatus.UnknownError));
            }
            finally
            {
                cancellationSource.Dispose();
                if (cancellationSource != disposeSource)
                    disposeSource.Dispose();
            }
            return true;
        }


        bool AsyncWriteStream.SupportsAsyncWrite
        {
            get { return true; }
        }

        public async Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            // A recorded failure, whether from a length error or from fmgng, stops all later
            // writes.
            if (failure != null)
                throw new IOException("HTTP request failed.", failure);

            if (cancellationSource.IsCancellationRequested)
                throw new WebException("Operation was canceled.", null, WebExceptionStatus.RequestCanceled, null);

            // An empty write returns before the lock, the length check or the callback.
            if (count == 0)
                return;

            CancellationToken token = cancellationSource.Token;

            CancellationTokenSource linkedSource = null;
            if (cancellationToken.CanBeCanceled)
            {
                cancellationToken.ThrowIfCancellationRequested();

                // Linking lets either the stream's own sources or the caller's token abort the
                // wait for the lock.
                linkedSource = CancellationTokenSource.CreateLinkedTokenSource(token, cancellationToken);
                token = linkedSource.Token;
            }

            try
            {
                using (await TaskExtensions.ConfigureAwait(writeLock.fnpoa(token), false))
                {
                    // Checked before the callback, so an over-long block is rejected whole and
                    // none of it is sent; the stored failure also blocks later writes.
                    if (contentLength != null && bytesWritten + count > contentLength.Value)
                    {
                        failure = new HttpException(zyzoj, HttpInternal.HttpExceptionStatus.RequestCanceled);
                        throw new IOException(zyzoj);
                    }

                    // Save the callback since we are unblocking the consumer/reader side below.
                    Func<ArraySegment<byte>, object, Task> cb = callback;
                    token.ThrowIfCancellationRequested();

                    // The callback is null both before CopyToAsync has supplied one and after OnDisposeAsync has
                    // cleared it.
                    if (cb == null)
                        throw new ObjectDisposedException("HttpRequestStreamDirect");

                    // WARNING: This is an unbounded asynchronous wait. It only returns
                    // once the callback invoked here has completed.
                    await TaskExtensions.ConfigureAwait(cb(new ArraySegment<byte>(buffer, offset, count), callbackState), false);

                    // Counted only after the callback finishes, so a block whose callback throws
                    // is not counted.
                    bytesWritten += count;
                }
            }
            finally
            {
                // Only the linked source created here is disposed; the stream's own sources are
                // released by OnDisposeAsync.
                linkedSource?.Dispose();
            }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            // Synchronous and Begin/End writes both run WriteAsync without a caller token.
            TaskExtensions.WaitAndRethrow(WriteAsync(buffer, offset, count, CancellationToken.None));
        }

        public override IAsyncResult BeginWrite(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
        {
            Task result = WriteAsync(buffer, offset, count, CancellationToken.None);
            return HttpLib.AsyncTask.ToAsyncResult(callback, state, result);
        }

        public override void EndWrite(IAsyncResult asyncResult)
        {
            HttpLib.AsyncTask.ExtractResult(asyncResult);
        }

        /// <summary>
        /// Nothing to flush, because each block has already reached the callback by the time
        /// WriteAsync completes.
        /// </summary>
        public override void Flush()
        {
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        public override IAsyncResult BeginRead(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
        {
            throw new NotSupportedException();
        }

        public override int EndRead(IAsyncResult asyncResult)
        {
            throw new NotSupportedException();
        }


        public override bool CanRead
        {
            get { return false; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return true; }
        }

        public override long Length
        {
            get { throw new NotSupportedException(); }
        }

        public override long Position
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }
    }
}
