using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using pririvia;
using TaskExtensions = pririvia.TaskExtensions;

namespace Rebex.Net {

	/// <summary>
	/// Data send stream.
	/// </summary>
	[Obfuscation(Exclude = true)]
	internal sealed class SshChannelWriteStream : pririvia.StreamBase, pririvia.ervld, pririvia.dttlb, IDisposable, pririvia.ytzxs, pririvia.AsyncWriteStream {
		public const pririvia.kqsby DEFAULT_STREAM_BEHAVIORS = pririvia.kqsby.smfna;

		public SshChannelWriteStream(pririvia.gquqe sender, pririvia.fmjpz streamOwner = null, AtomicFlag callSenderEndOfFileSwitch = null, pririvia.kqsby channelStreamBehavior = pririvia.kqsby.smfna, int type = -1) {
			if (sender == null) { throw new ArgumentNullException("sender"); }

			this.sender = sender;
			this.streamOwner = streamOwner;
			this.streamBehavior = channelStreamBehavior;
			this.type = type;

			cancellationTokenSource = new CancellationTokenSource();
			callSenderEndOfFileSwitchInternal = callSenderEndOfFileSwitch ?? new AtomicFlag();


			if (callSenderEndOfFileSwitch == null) {
				callSenderEndOfFileSwitchInternal.TrySet();
			}

			stopIoCompletionSource = new TaskSource<VoidResult>();
			callDisposableDerivedClass = new AtomicFlag();
		}

		public Task StopIoCompleted {
			get {
				return this.stopIoCompletionSource.Task;
			}
		}

		bool AsyncWriteStream.SupportsAsyncWrite {
			get {
				return true;
			}
		}

		public async Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken) {
			ThrowIfDisposed();

			var segment = new ArraySlice<byte>(buffer, "buffer", offset, "offset", count, "count");
			await WriteCoreAsync(segment, cancellationToken).ConfigureAwait(false);
		}

		async Task<int> ervld.SendAsync(ArraySegment<byte> segment) {
			ThrowIfDisposed();

			await WriteCoreAsync((ArraySlice<byte>)segment, CancellationToken.None).ConfigureAwait(false);
			return segment.Count;
		}

		/// <inheritdoc />
		public override void Write(byte[] buffer, int offset, int count) {
			ThrowIfDisposed();

			var segment = new ArraySlice<byte>(buffer, "buffer", offset, "offset", count, "count");
			TaskExtensions.WaitAndUnwrap(TaskExtensions.AsTask(WriteCoreAsync(segment, CancellationToken.None)));
		}

		/// <inheritdoc />
		public override IAsyncResult BeginWrite(byte[] buffer, int offset, int count, AsyncCallback callback, object state) {
			Task task = this.WriteAsync(buffer, offset, count, CancellationToken.None);
			return HttpLib.AsyncTask.ToAsyncResult(callback, state, task);
		}

		/// <inheritdoc />
		public override void EndWrite(IAsyncResult asyncResult) {
			ThrowIfDisposed();

			HttpLib.AsyncTask.ExtractResult(asyncResult);
		}

		/// <inheritdoc />
		public override void Flush() {
			ThrowIfDisposed();
		}

		async Task ervld.ShutdownAsync() {
			ThrowIfDisposed();

			await StopIoAsync().ConfigureAwait(false);
		}

		protected override async Task<bool> OnDisposeAsync() {
			await StopIoAsync().ConfigureAwait(false);

			if (gdeht.xlyat(streamBehavior) && streamOwner != null) {
				try {
					await streamOwner.lkdtz(this).ConfigureAwait(false);
				}
				catch (Exception) {
					// well... ignore
				}
			}

			streamOwner = null;

			cancellationTokenSource.Dispose();
			return true;
		}

		/// <inheritdoc />
		protected override void OnDispose() {
			TaskExtensions.WaitAndUnwrap(StopIoAsync());

			if (gdeht.xlyat(streamBehavior) && streamOwner != null) {
				try {
					TaskExtensions.WaitAndUnwrap(streamOwner.lkdtz(this));
				}
				catch (Exception) {
					// well... ignore
				}
			}

			streamOwner = null;

			cancellationTokenSource.Dispose();
		}

		public override bool CanRead {
			get {
				return false;
			}
		}

		public override bool CanSeek {
			get {
				return false;
			}
		}

		public override bool CanWrite {
			get {
				return true;
			}
		}

		public override long Length {
			get {
				throw new NotSupportedException();
			}
		}

		public override long Position {
			get {
				throw new NotSupportedException();
			}
			set {
				throw new NotSupportedException();
			}
		}

		public override long Seek(long offset, SeekOrigin origin) {
			throw new NotSupportedException();
		}

		public override void SetLength(long value) {
			throw new NotSupportedException();
		}

		public override int Read(byte[] buffer, int offset, int count) {
			throw new NotSupportedException();
		}

		public override IAsyncResult BeginRead(byte[] buffer, int offset, int count, AsyncCallback callback, object state) {
			throw new NotSupportedException();
		}
		public override int EndRead(IAsyncResult asyncResult) {
			throw new NotSupportedException();
		}

		public async Task StopIoAsync() {
			cancellationTokenSource.Cancel();

			if (!stopIoCompletionSource.Task.IsCompleted) {
				if (callDisposableDerivedClass.TrySet()) {
					stopIoCompletionSource.TrySetResult(VoidResult.tayck);
				}
				else {
					await stopIoCompletionSource.Task.ConfigureAwait(false);
				}
			}

			if (gdeht.zfvbx(streamBehavior) && callSenderEndOfFileSwitchInternal.IsSet && callSenderEndOfFileSwitchInternal.aenzy()) {
				try {
					await sender.hnzej().ConfigureAwait(false);
				}
				catch (Exception) {
				}
			}
		}

		private readonly pririvia.gquqe sender;
		private pririvia.fmjpz streamOwner;
		private readonly pririvia.kqsby streamBehavior;
		private readonly int type;

		private readonly CancellationTokenSource cancellationTokenSource;
		private readonly AtomicFlag callSenderEndOfFileSwitchInternal;

		private const string PreviousWriteOperationStillRunningMessage = "Another Write/Send operation in progress.";
		private readonly TaskSource<VoidResult> stopIoCompletionSource;
		private readonly AtomicFlag callDisposableDerivedClass;

		private async Task WriteCoreAsync(ArraySlice<byte> segment, CancellationToken cancellationToken) {
			CancellationTokenSource tokenSource = cancellationTokenSource;
			if (!callDisposableDerivedClass.TrySet()) {
				throw new InvalidOperationException(PreviousWriteOperationStillRunningMessage);
			}

			try {
				tokenSource.Token.ThrowIfCancellationRequested();
				cancellationToken.ThrowIfCancellationRequested();

				if (cancellationToken.CanBeCanceled) {
					tokenSource = CancellationTokenSource.CreateLinkedTokenSource(tokenSource.Token, cancellationToken);
				}

				CancellationToken token = tokenSource.Token;

				try {
					while (!segment.IsEmpty) {
						token.ThrowIfCancellationRequested();

						int bytesWritten = await sender.oeaao(type, segment, token).ConfigureAwait(false);
						if (bytesWritten == 0) {
							throw new ObjectDisposedException("SshChannelWriteStream");
						}

						segment = segment.Skip(bytesWritten);
					}
				}
				catch (OperationCanceledException) {
					throw new ObjectDisposedException("SshChannelWriteStream");
				}
				catch (Exception exception) {
					if (exception is ObjectDisposedException) {
						throw;
					}
					throw new IOException(exception.Message, exception);
				}
			}
			finally {
				if (cancellationTokenSource != tokenSource) {
					tokenSource.Dispose();
				}

				callDisposableDerivedClass.aenzy();

				if (cancellationTokenSource.IsCancellationRequested) {
					stopIoCompletionSource.TrySetResult(VoidResult.tayck);
				}
			}
		}
	}
}
