/*
 * Buffers bytes received from a connection in a 2048-byte array and serves them as single bytes,
 * lines or block copies. Synchronous methods call Receive on the stream, and asynchronous ones
 * call ReceiveAsync on the socket. bufferPosition and bufferLength mark the unread part of
 * readBuffer, and every read empties that part before receiving more. At most one asynchronous
 * receive runs at a time; it is held in pendingReceive, and both receive paths throw while it is
 * set. A receive of zero bytes closes the connection, while aldks hands the socket out and marks
 * the reader detached so later closing leaves it open.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace pririvia {
    internal sealed class jdsja : TextReader {
        /// <summary>
        /// The buffer starts empty, with position and length both 0, so the first read always
        /// receives from the network.
        /// </summary>
        internal jdsja(ISocketChannel socket, gjvnh networkStream, gyhal machine) {
            this.stream = networkStream;
            this.socket = socket;
            this.machine = machine;
            this.readBuffer = new byte[2048];
        }

        internal ISocketChannel orvuk {
            get {
                return this.socket;
            }
        }

        internal gjvnh jyjwc {
            get {
                return this.stream;
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "0#")]
        internal ISocketChannel aldks(out ArraySegment<byte> out_excessData) {
            // The leftover segment spans readBuffer from bufferPosition to bufferLength; for
            // example, position 100 and length 300 give offset 100 and count 200.
            out_excessData = new ArraySegment<byte>(this.readBuffer, this.bufferPosition, this.bufferLength - this.bufferPosition);
            // detached stops later Close calls from closing the stream or disposing the socket,
            // and closed makes further receives return 0.
            this.detached = true;
            this.closed = true;
            return this.socket;
        }

        private int ReceiveCore(byte[] buffer, int offset, int count) {
            // Throws while an asynchronous fill is pending, so a synchronous read cannot compete
            // with it on the same connection.
            if (this.pendingReceive != null) {
                throw new InvalidOperationException("Previous receive not finished yet.");
            }
            if (this.closed) {
                this.machine.qzglk();
                return 0;
            }
            // When machine.gqfus is positive, hzjzc is first called with gqfus * 1000, and a false
            // result throws HttpException; zero or a negative value skips this wait.
            if (this.machine.gqfus > 0) {
                this.machine.qzglk();
                if (!this.stream.hzjzc(this.machine.gqfus * 1000)) {
                    throw new Rebex.Net.HttpException("Response reading timeout.", HttpInternal.HttpExceptionStatus.Timeout);
                }
            }
            this.machine.qzglk();
            int num = this.stream.Receive(buffer, offset, count);
            // Zero received bytes is taken as the server closing the connection, which closes the
            // stream unless the reader is detached.
            if (num > 0) {
                this.Logger.drvoq(Rebex.LogLevel.Verbose, "HTTP", "Received data:", buffer, offset, num);
            } else {
                this.Logger.mqlaf(Rebex.LogLevel.Verbose, "HTTP", "Socket closed by the server.");
                this.CloseSocket();
            }
            return num;
        }

        private async Task<int> ReceiveCoreAsync(ArraySlice<byte> buffer) {
            if (this.pendingReceive != null) {
                throw new InvalidOperationException("Previous receive not finished yet.");
            }
            if (this.closed) {
                this.machine.qzglk();
                return 0;
            }
            // The receive task goes through TaskTimeout.TimeoutAfter when gqfus is positive and through
            // TaskTimeout.WithCancellation when the token can be canceled; the TimeoutException and
            // OperationCanceledException caught below become HttpException with HttpExceptionStatus.Timeout or
            // RequestCanceled.
            Task<int> receive = this.socket.ReceiveAsync((ArraySegment<byte>)buffer);
            if (this.machine.gqfus > 0) {
                receive = TaskTimeout.TimeoutAfter<int>(receive, TimeSpan.FromMilliseconds((double)this.machine.gqfus));
            }
            if (this.machine.wbszu != null && this.machine.wbszu.Token.CanBeCanceled) {
                receive = TaskTimeout.WithCancellation<int>(receive, this.machine.wbszu.Token);
            }
            try {
                int num = await receive.ConfigureAwait(false);
                if (num > 0) {
                    this.Logger.drvoq(Rebex.LogLevel.Verbose, "HTTP", "Received data:", buffer.Array, buffer.Offset, num);
                } else {
                    this.Logger.mqlaf(Rebex.LogLevel.Verbose, "HTTP", "Socket closed by the server.");
                    await this.CloseSocketAsync().ConfigureAwait(false);
                }
                return num;
            } catch (TimeoutException) {
                throw new Rebex.Net.HttpException("Response reading timeout.", HttpInternal.HttpExceptionStatus.Timeout);
            } catch (OperationCanceledException) {
                throw new Rebex.Net.HttpException("Operation was canceled.", HttpInternal.HttpExceptionStatus.RequestCanceled);
            }
        }

        /// <summary>
        /// true maps to -1, which skips the readiness check in xzrye and goes straight to a
        /// receive; false maps to 0, a check that returns false when nothing is ready.
        /// </summary>
        public bool weuvq(bool throwOnTimeout) {
            return this.xzrye(throwOnTimeout ? -1 : 0);
        }

        public Task<bool> yghoj(bool throwOnTimeout) {
            return this.poack(throwOnTimeout ? -1 : 0);
        }

        /// <summary>
        /// A non-negative timeout is multiplied by 1000 and passed to dcwep, and a false result
        /// returns without receiving. When the buffer is empty it is refilled from offset 0, and
        /// the result is whether unread bytes exist, so a zero-byte receive yields false.
        /// </summary>
        public bool xzrye(int timeout) {
            if (timeout >= 0 && !this.dcwep(timeout * 1000)) {
                return false;
            }
            if (this.bufferPosition >= this.bufferLength) {
                this.bufferPosition = 0;
                this.bufferLength = this.ReceiveCore(this.readBuffer, 0, this.readBuffer.Length);
            }
            return this.bufferLength > this.bufferPosition;
        }

        /// <summary>
        /// A fill that completes with zero bytes still returns true from FillBufferAsync, so the
        /// length is checked again here and gives false.
        /// </summary>
        public async Task<bool> poack(int timeout) {
            if (this.bufferPosition < this.bufferLength) {
                return true;
            }
            if (this.closed) {
                return false;
            }
            if (await this.FillBufferAsync(timeout).ConfigureAwait(false)) {
                return this.bufferLength > this.bufferPosition;
            }
            return false;
        }

        /// <summary>
        /// Unlike poack, a closed reader completes with TaskHelper.TrueTask, the same value returned when
        /// bytes are already buffered.
        /// </summary>
        public Task<bool> kwbjp(int timeout) {
            if (this.closed || this.bufferPosition < this.bufferLength) {
                return TaskHelper.TrueTask;
            }
            return this.FillBufferAsync(timeout);
        }

        /// <summary>
        /// A timeout of 0 only polls. InfiniteTimeout waits for the receive, and any other value
        /// races it against TaskHelper.Delay(timeout); losing the race returns false but keeps
        /// pendingReceive, so the next call resumes the same receive instead of starting another.
        /// </summary>
        private async Task<bool> FillBufferAsync(int timeout) {
            if (this.bufferPosition < this.bufferLength) {
                throw new InvalidOperationException("Buffered data pending.");
            }
            // Resetting before any wait means a false return leaves the buffer empty rather than
            // holding old bytes.
            this.bufferPosition = 0;
            this.bufferLength = 0;
            if (timeout == 0 && this.pendingReceive == null && !this.stream.hzjzc(0)) {
                return false;
            }
            if (this.pendingReceive == null) {
                this.pendingReceive = this.ReceiveCoreAsync((ArraySlice<byte>)this.readBuffer);
            }
            if (!this.pendingReceive.IsCompleted) {
                if (timeout == 0) {
                    return false;
                }
                if (timeout != InfiniteTimeout) {
                    Task delay = TaskHelper.Delay(timeout);
                    Task finished = await TaskHelper.WhenAny(this.pendingReceive, delay).ConfigureAwait(false);
                    if (finished == delay) {
                        return false;
                    }
                }
            }
            try {
                this.bufferLength = await this.pendingReceive.ConfigureAwait(false);
                return true;
            } finally {
                // Cleared in finally, so a receive that threw does not make later reads fail the
                // pending check.
                this.pendingReceive = null;
            }
        }

        public override int Read() {
            if (!this.weuvq(true)) {
                return -1;
            }
            byte result = this.readBuffer[this.bufferPosition];
            this.bufferPosition++;
            return result;
        }

        /// <summary>
        /// Each byte is appended as one char, with no text decoding. A line ends at 10, or at 13
        /// followed by an optional 10; for example, bytes a, b, 13, 10, c return "ab" and leave c
        /// unread. At end of data a partial line is returned, and an empty one gives null.
        /// </summary>
        public async Task<string> ReadLineAsync() {
            // lineBuilder is reused across calls and cleared here instead of being reallocated.
            if (this.lineBuilder == null) {
                this.lineBuilder = new StringBuilder();
            } else {
                this.lineBuilder.Length = 0;
            }
            while (true) {
                if (this.bufferPosition >= this.bufferLength && !await this.EnsureDataAsync().ConfigureAwait(false)) {
                    return this.lineBuilder.Length > 0 ? this.lineBuilder.ToString() : null;
                }
                byte value = this.readBuffer[this.bufferPosition++];
                if (value == 13 || value == 10) {
                    if (value == 13) {
                        // The byte after a 13 may not be buffered yet, so it is fetched before it
                        // is checked for 10.
                        if (!await this.EnsureDataAsync().ConfigureAwait(false)) {
                            return this.lineBuilder.Length > 0 ? this.lineBuilder.ToString() : null;
                        }
                        if (this.readBuffer[this.bufferPosition] == 10) {
                            this.bufferPosition++;
                        }
                    }
                    return this.lineBuilder.ToString();
                }
                this.lineBuilder.Append((char)value);
            }
        }

        public override int Peek() {
            if (!this.weuvq(true)) {
                return -1;
            }
            return this.readBuffer[this.bufferPosition];
        }

        /// <summary>
        /// Returns true without waiting when the reader is closed or bytes are buffered, so the
        /// read that follows returns at once; otherwise hzjzc decides.
        /// </summary>
        public bool dcwep(int timeout) {
            if (this.closed) {
                return true;
            }
            if (this.bufferPosition < this.bufferLength) {
                return true;
            }
            this.machine.qzglk();
            return this.stream.hzjzc(timeout);
        }

        /// <summary>
        /// Buffered bytes are copied first, then Receive writes directly into the caller's array
        /// until count is met or a receive returns 0. For example, with 50 bytes buffered and count
        /// 120, 50 are copied and receives supply up to the remaining 70.
        /// </summary>
        public int mahnw(byte[] buffer, int offset, int count) {
            int num = 0;
            while ((this.bufferPosition < this.bufferLength) && (count > 0)) {
                int num2 = Math.Min(this.bufferLength - this.bufferPosition, count);
                Array.Copy(this.readBuffer, this.bufferPosition, buffer, offset, num2);
                num += num2;
                offset += num2;
                this.bufferPosition += num2;
                count -= num2;
            }
            while (count > 0) {
                int num2 = this.ReceiveCore(buffer, offset, count);
                if (num2 == 0) {
                    break;
                }
                num += num2;
                offset += num2;
                count -= num2;
            }
            return num;
        }

        public async Task<int> igapj(ArraySlice<byte> buffer) {
            int total = 0;
            // A pending fill is awaited first so its bytes land in readBuffer and are copied out
            // before any new receive, which would otherwise throw.
            if (this.pendingReceive != null) {
                await this.yghoj(true).ConfigureAwait(false);
            }
            if (this.bufferPosition < this.bufferLength && !buffer.IsEmpty) {
                int count = Math.Min(this.bufferLength - this.bufferPosition, buffer.Count);
                ArraySlice<byte> buffered = ArrayUtil.AsMemory<byte>(this.readBuffer, this.bufferPosition, count);
                buffered.CopyTo(buffer);
                total += count;
                buffer = buffer.Skip(count);
                this.bufferPosition += count;
            }
            // Later receives write straight into the caller's buffer, which is replaced by
            // Skip(received) each time, until IsEmpty is true or a receive returns 0.
            while (!buffer.IsEmpty) {
                int received = await this.ReceiveCoreAsync(buffer).ConfigureAwait(false);
                if (received == 0) {
                    break;
                }
                buffer = buffer.Skip(received);
                total += received;
            }
            return total;
        }

        public bool bezwq {
            get {
                return this.closed;
            }
        }

        public override void Close() {
            base.Close();
            this.CloseSocket();
        }

        /// <summary>
        /// Unlike Close, this disposes the socket through DisposeAsync instead of closing the
        /// stream.
        /// </summary>
        public async Task qnfwa() {
            base.Close();
            await this.CloseSocketAsync().ConfigureAwait(false);
        }

        private void CloseSocket() {
            this.closed = true;
            if (!this.detached) {
                this.stream.Close();
            }
        }

        private Task CloseSocketAsync() {
            this.closed = true;
            if (!this.detached) {
                return TaskExtensions.AsTask(this.socket.DisposeAsync());
            }
            return TaskHelper.CompletedTask;
        }

        private Task<bool> EnsureDataAsync() {
            if (this.bufferPosition < this.bufferLength) {
                return TaskHelper.TrueTask;
            }
            return this.yghoj(true);
        }

        private readonly gjvnh stream;

        private readonly ISocketChannel socket;

        private readonly gyhal machine;

        private readonly byte[] readBuffer;

        /// <summary>
        /// Index of the next unread byte; the bytes from here up to bufferLength are unread.
        /// </summary>
        private int bufferPosition;

        private int bufferLength;

        private bool closed;

        private bool detached;

        /// <summary>
        /// The single asynchronous receive into readBuffer; it outlasts a fill that timed out, so
        /// the next fill awaits it.
        /// </summary>
        private Task<int> pendingReceive;

        private const int InfiniteTimeout = -1;

        private Logger Logger {
            get {
                return this.machine.zghxk;
            }
        }

        private StringBuilder lineBuilder;

        /// <summary>
        /// The null check lets this be called on a reader whose stream field is null.
        /// </summary>
        public void uwxej(int value) {
            if (this.stream != null) {
                this.stream.Timeout = value;
            }
        }
    }
}
