/*
 * Write-only stream that collects the request body in a gmfka buffer until the request is sent.
 * Writes, flushes and async writes all pass through EnsureWritable, which rejects them after
 * cancellation or once tqxtj has run. tqxtj moves sendState from RequestNotSent to RequestSending
 * exactly once and hands the buffer to Parser.StreamingBorrow. From then on CanWrite is false and every write
 * throws.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace pririvia
{
    /// <summary>
    /// A <see cref="StreamBase"/> that wraps a <see
    /// cref="gmfka"/>.
    /// </summary>
    internal sealed class lgarw : StreamBase, AsyncWriteStream
    {
        // ReSharper disable InconsistentNaming
        private const int RequestNotSent = 0;    // HTTP request has not yet been sent
        private const int RequestSending = 1;    // HTTP request send has been initiated
        // ReSharper restore InconsistentNaming

        private gmfka buffer;
        /// <summary>
        /// This token is checked only before writes; tqxtj does not look at it when handing the
        /// buffer over.
        /// </summary>
        private readonly CancellationToken cancellation;

        private int sendState;           // Must be modified atomically


        public lgarw(int size, CancellationToken cancellationToken)
        {
            buffer = new gmfka(size);
            cancellation = cancellationToken;
        }

        public bvoun tqxtj()
        {
            // Only the first call hands over the buffered data; any later call fails.
            if (Interlocked.CompareExchange(ref sendState, RequestSending, RequestNotSent) != RequestNotSent)
                throw new WebException("Operation was canceled.", null, WebExceptionStatus.RequestCanceled, null);

            // Exchange reads the buffer and clears the field in one step, so this object keeps no
            // reference to the data it handed over.
            return HttpLib.Parser.StreamingBorrow(Interlocked.Exchange(ref buffer, null));
        }


        private void EnsureWritable()
        {
            // Cancellation is checked before the sent state, so a write that is both cancelled and
            // late reports RequestCanceled. ThrowIfDisposed runs only when both checks pass.
            if (cancellation.IsCancellationRequested)
                throw new WebException("Operation was canceled.", null, WebExceptionStatus.RequestCanceled, null);

            if (!IsNotSent())
                throw new InvalidOperationException("Unable to write data to data buffer after the HTTP request has been sent.");

            ThrowIfDisposed();
        }


        private bool IsNotSent()
        {
            return sendState == RequestNotSent;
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
            // Tied to sendState, so this turns false as soon as tqxtj has run.
            get { return IsNotSent(); }
        }

        public override long Length
        {
            get { return buffer.Length; }
        }

        public override long Position
        {
            get { return buffer.Position; }
            set { throw new NotImplementedException(); }
        }

        public override void Flush()
        {
            // Nothing is flushed; the call only applies the same checks as a write.
            EnsureWritable();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            EnsureWritable();
            // this.buffer is needed because the parameter of the same name hides the field.
            this.buffer.Write(buffer, offset, count);
        }

        public override void WriteByte(byte value)
        {
            EnsureWritable();
            buffer.WriteByte(value);
        }

        bool AsyncWriteStream.SupportsAsyncWrite
        {
            get { return true; }
        }

        Task AsyncWriteStream.WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            // Failed checks are thrown straight to the caller, while an error from the buffer
            // write is passed to TaskHelper.FromException instead of being thrown.
            EnsureWritable();

            try
            {
                this.buffer.Write(buffer, offset, count);
            }
            catch (Exception ex)
            {
                return TaskHelper.FromException(ex);
            }

            return TaskHelper.CompletedTask;
        }

        // This stream is write-only, so neither reading nor seeking is available.

        public override int Read(byte[] buffer, int offset, int count)
        {
            throw new NotImplementedException();
        }

        public override int ReadByte()
        {
            throw new NotImplementedException();
        }

        public override IAsyncResult BeginRead(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
        {
            throw new NotImplementedException();
        }

        public override int EndRead(IAsyncResult asyncResult)
        {
            throw new NotImplementedException();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotImplementedException();
        }

        public override void SetLength(long value)
        {
            throw new NotImplementedException();
        }

        protected override Task<bool> OnDisposeAsync()
        {
            return TaskHelper.TrueTask;
        }
    }
}
