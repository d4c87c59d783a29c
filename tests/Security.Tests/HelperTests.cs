using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using pririvia;
using TaskExtensions = pririvia.TaskExtensions;
using Rebex.Net;
using Rebex.Net.Servers;
using Xunit;

namespace Security.Tests
{
	public class HelperTests
	{
		[Fact]
		public void OneShotFlagChangesOnlyOnceEachWay()
		{
			var flag = new AtomicFlag();
			Assert.False(flag.aenzy());
			Assert.True(flag.TrySet());
			Assert.False(flag.TrySet());
			Assert.True(flag.IsSet);
			Assert.True(flag.aenzy());
			Assert.False(flag.aenzy());
			Assert.False(flag.IsSet);

			// Of many threads racing to set it, exactly one wins.
			var raced = new AtomicFlag();
			int winners = 0;
			Parallel.For(0, 64, _ => { if (raced.TrySet()) Interlocked.Increment(ref winners); });
			Assert.Equal(1, winners);
		}

		[Fact]
		public async Task TaskSourceKeepsTheFirstOutcome()
		{
			var done = new TaskSource<int>();
			Assert.True(done.TrySetResult(7));
			Assert.False(done.TrySetResult(8));
			Assert.False(done.TrySetException(new InvalidOperationException()));
			Assert.False(done.TrySetCanceled());
			done.imgfp(9);
			Assert.Equal(7, await done.Task);

			var failed = new TaskSource<int>();
			var error = new MarkerException();
			Assert.True(failed.TrySetException(error));
			Assert.Same(error, await Assert.ThrowsAsync<MarkerException>(() => failed.Task));

			var cancelled = new TaskSource<int>();
			Assert.True(cancelled.TrySetCanceled());
			Assert.True(cancelled.Task.IsCanceled);
		}

		[Fact]
		public async Task TimeoutOfZeroOrLessMeansNone()
		{
			var pending = new TaskCompletionSource<int>().Task;
			Assert.Same(pending, TaskTimeout.TimeoutAfter(pending, TimeSpan.Zero));
			Assert.Same(pending, TaskTimeout.TimeoutAfter(pending, TimeSpan.FromMilliseconds(-1)));
			await Assert.ThrowsAsync<TimeoutException>(() => TaskTimeout.TimeoutAfter(pending, TimeSpan.FromMilliseconds(20)));
			await Assert.ThrowsAnyAsync<OperationCanceledException>(() => TaskTimeout.WithCancellation(pending, new CancellationToken(true)));
			Assert.Equal(5, await TaskTimeout.TimeoutAfter(Task.FromResult(5), TimeSpan.FromSeconds(5)));
		}

		[Fact]
		public void FormattingIsInvariantAndHexRoundTrips()
		{
			CultureInfo saved = CultureInfo.CurrentCulture;
			try
			{
				CultureInfo.CurrentCulture = new CultureInfo("de-DE");
				Assert.Equal("a 1.5", StringUtil.Format("a {0}", 1.5));
				Assert.Equal("1.5-2", StringUtil.Format("{0}-{1}", 1.5, 2));
				Assert.Equal("1,2,3.5", StringUtil.Format("{0},{1},{2}", 1, 2, 3.5));
				Assert.Equal("x 2.5", StringUtil.Format("x {0}", new object[] { 2.5 }));
			}
			finally
			{
				CultureInfo.CurrentCulture = saved;
			}
			// Without arguments the optional form leaves braces alone; the plain form rejects them.
			Assert.Equal("{x}", StringUtil.FormatOptional("{x}", new object[0]));
			Assert.Throws<FormatException>(() => StringUtil.Format("{x}", new object[0]));

			Assert.Equal("000aff", StringUtil.ToHex(new byte[] { 0x00, 0x0A, 0xFF }));
			Assert.Equal(new byte[] { 0x00, 0x0A, 0xFF }, StringUtil.FromHex("000aFF"));
			Assert.Throws<ArgumentException>(() => StringUtil.FromHex("abc"));
			Assert.Throws<FormatException>(() => StringUtil.FromHex("0g"));
			Assert.Equal(3, StringUtil.LastIndexOfAny("a/b\\c", '/', '\\'));
			Assert.True(StringUtil.EqualsIgnoreCase("Content-Type", "content-type"));
		}

		[Fact]
		public void WaitingUnwrapsTheTaskException()
		{
			var error = new MarkerException();
			Assert.Same(error, Assert.Throws<MarkerException>(() => TaskExtensions.WaitAndUnwrap(Task.FromException(error))));
			Assert.Same(error, Assert.Throws<MarkerException>(() => TaskExtensions.WaitForResult(Task.FromException<int>(error))));
			Assert.Throws<TaskCanceledException>(() => TaskExtensions.WaitAndUnwrap(Task.FromCanceled(new CancellationToken(true))));
			Assert.Equal(3, TaskExtensions.WaitForResult(TaskExtensions.ToCompletedTask(3)));

			var pending = new TaskCompletionSource<int>();
			Assert.False(TaskExtensions.WaitAndUnwrap(pending.Task, 10));
			pending.SetResult(1);
			Assert.True(TaskExtensions.WaitAndUnwrap(pending.Task, 10));
			Assert.True(TaskExtensions.IsSucceeded(pending.Task));
		}

		[Fact]
		public async Task CombinatorsPropagateOutcomes()
		{
			var error = new MarkerException();
			var gate = new TaskCompletionSource<int>();
			Task all = TaskHelper.WhenAll(gate.Task, Task.FromException(error));
			Assert.False(all.IsCompleted);
			gate.SetResult(1);
			Assert.Same(error, await Assert.ThrowsAsync<MarkerException>(() => all));
			Assert.Same(TaskHelper.CompletedTask, TaskHelper.WhenAll());
			await TaskHelper.WhenAll((System.Collections.Generic.IEnumerable<Task>)new[] { TaskHelper.CompletedTask, Task.Delay(10) });

			Task slow = new TaskCompletionSource<int>().Task;
			Task delay = TaskHelper.Delay(10);
			Assert.Same(delay, await TaskHelper.WhenAny(slow, delay));
			Action badDelay = () => TaskHelper.Delay(-2);
			Assert.Throws<ArgumentOutOfRangeException>(badDelay);
			Assert.True(TaskHelper.Delay(0).IsCompleted);

			// A function that throws before returning its task yields a faulted task, not a throw.
			Task thrown = TaskHelper.FromTaskFunction(() => { throw error; });
			Assert.Same(error, thrown.Exception.InnerException);
			Assert.Equal(4, await TaskHelper.StartNewFunc(() => 4));
		}

		[Fact]
		public void ForgottenTasksHaveTheirFaultsObserved()
		{
			var errors = new System.Collections.Concurrent.ConcurrentBag<Exception>();
			EventHandler<UnobservedTaskExceptionEventArgs> handler = (sender, e) => errors.Add(e.Exception.InnerException);
			TaskScheduler.UnobservedTaskException += handler;
			try
			{
				// One task has faulted before it is forgotten, the other faults after.
				ForgetFaultedTasks(out Exception early, out Exception late);
				GC.Collect();
				GC.WaitForPendingFinalizers();
				GC.Collect();
				Assert.DoesNotContain(early, errors);
				Assert.DoesNotContain(late, errors);
			}
			finally
			{
				TaskScheduler.UnobservedTaskException -= handler;
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static void ForgetFaultedTasks(out Exception early, out Exception late)
		{
			early = new MarkerException();
			late = new MarkerException();
			TaskExtensions.Forget(Task.FromException(early));
			var pending = new TaskCompletionSource<int>();
			TaskExtensions.Forget(pending.Task);
			pending.SetException(late);
			Thread.Sleep(100);
		}

		[Fact]
		public async Task ServiceFollowsItsLifecycle()
		{
			var service = new IdleService();
			Assert.Equal(ServiceStatus.NotStarted, service.Status);
			await service.StartAsync(CancellationToken.None);
			Assert.Equal(ServiceStatus.Running, service.Status);
			await service.StopAsync();
			Assert.Equal(ServiceStatus.Stopped, service.Status);
			Assert.True(service.Stopped.Task.IsCompleted);

			// Starting again breaks the lifecycle: the call throws and the service is faulted.
			await Assert.ThrowsAsync<InvalidOperationException>(() => service.StartAsync(CancellationToken.None));
			Assert.Equal(ServiceStatus.Faulted, service.Status);

			// Disposing a running service stops it first.
			var running = new IdleService();
			await running.StartAsync(CancellationToken.None);
			await running.DisposeAsync();
			Assert.Equal(ServiceStatus.Stopped, running.Status);
		}

		private sealed class IdleService : AsyncServiceBase
		{
			public readonly TaskCompletionSource<bool> Stopped = new TaskCompletionSource<bool>();

			public override string ServiceName
			{
				get { return "idle"; }
			}

			protected override async Task RunAsync(CancellationToken stopToken)
			{
				try
				{
					await Task.Delay(Timeout.Infinite, stopToken);
				}
				catch (OperationCanceledException)
				{
					this.Stopped.SetResult(true);
				}
			}
		}

		[Fact]
		public void StreamAdapterTracksPositionOverANonSeekableStream()
		{
			var data = new byte[100];
			for (int i = 0; i < data.Length; i++)
				data[i] = (byte)i;

			// Written bytes pass through to the wrapped stream and advance the adapter's position.
			var target = new MemoryStream();
			using (var writer = new StreamAdapter(target, false))
			{
				writer.Write(data, 0, 60);
				writer.Write(data, 60, 40);
				Assert.Equal(100, writer.Position);
			}
			Assert.Equal(data, target.ToArray());
			Assert.True(target.CanRead); // not owned, so not disposed

			var inner = new NonSeekableStream(new MemoryStream(data));
			var reader = new StreamAdapter(inner, true);
			Assert.Throws<NotSupportedException>(() => reader.Seek(100, SeekOrigin.Begin));
			var read = new byte[150];
			int total = 0, n;
			while ((n = reader.Read(read, total, read.Length - total)) > 0)
				total += n;
			Assert.Equal(100, total);
			Assert.Equal(100, reader.Position);

			// Once the end is known, only a seek from the start to the end or past it is allowed.
			Assert.Throws<NotSupportedException>(() => reader.Seek(50, SeekOrigin.Begin));
			Assert.Equal(120, reader.Seek(120, SeekOrigin.Begin));
			Assert.Equal(0, reader.Read(read, 0, 10));
			reader.Dispose();
			Assert.False(inner.CanRead); // owned, so disposed
		}

		[Fact]
		public async Task SegmentSourceDeliversFullChunksThenTheRest()
		{
			var data = new byte[10000];
			new Random(3).NextBytes(data);
			var sizes = new System.Collections.Generic.List<int>();
			var copy = new MemoryStream();
			// A non-memory stream goes through the task-based reads.
			var source = new NonSeekableStream(new MemoryStream(data)).AsSegmentSource(4096);
			await source.CopyToAsync(async (segment, state) =>
			{
				sizes.Add(segment.Count);
				await copy.WriteAsync(segment.Array, segment.Offset, segment.Count);
			}, null);
			Assert.Equal(new[] { 4096, 4096, 1808 }, sizes);
			Assert.Equal(data, copy.ToArray());

			var copied = new MemoryStream();
			await new NonSeekableStream(new MemoryStream(data)).CopyStreamAsync(copied, true);
			Assert.Equal(data, copied.ToArray());
		}

		private static SocketAdapter ConnectLoopback(TcpListener listener, out Socket peer)
		{
			var adapter = new SocketAdapter();
			adapter.Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
			peer = listener.AcceptSocket();
			peer.ReceiveTimeout = 5000;
			return adapter;
		}

		private static byte[] ReceiveExactly(Socket peer, int count)
		{
			byte[] data = new byte[count];
			int read = 0;
			while (read < count)
			{
				read += peer.Receive(data, read, count - read, SocketFlags.None);
			}
			return data;
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public async System.Threading.Tasks.Task ChannelEchoesOverLoopbackAndRefusesSendAfterShutdownAndUseAfterDispose(bool tunnel)
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			try
			{
				Socket peer;
				var adapter = ConnectLoopback(listener, out peer);
				using (peer)
				{
					ISocketChannel channel = tunnel ? new SslTunnelChannel(adapter) : (ISocketChannel)new CommunicationChannel(adapter.Socket);

					Assert.Equal(3, await channel.SendAsync(new ArraySegment<byte>(new byte[] { 1, 2, 3 })));
					peer.Send(ReceiveExactly(peer, 3));
					byte[] echoed = new byte[3];
					int read = 0;
					while (read < echoed.Length)
					{
						read += await channel.ReceiveAsync(new ArraySegment<byte>(echoed, read, echoed.Length - read));
					}
					Assert.Equal(new byte[] { 1, 2, 3 }, echoed);

					await channel.ShutdownAsync();
					Assert.Equal(0, peer.Receive(new byte[1]));
					await Assert.ThrowsAsync<InvalidOperationException>(() => channel.SendAsync(new ArraySegment<byte>(new byte[1])));

					peer.Shutdown(SocketShutdown.Send);
					Assert.Equal(0, await channel.ReceiveAsync(new ArraySegment<byte>(new byte[1])));

					channel.Dispose();
					await Assert.ThrowsAsync<ObjectDisposedException>(() => channel.ReceiveAsync(new ArraySegment<byte>(new byte[1])));
				}
			}
			finally
			{
				listener.Stop();
			}
		}

		[Fact]
		public async System.Threading.Tasks.Task CommunicationChannelReusesItsPooledResultsForEachOperation()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			try
			{
				Socket peer;
				var adapter = ConnectLoopback(listener, out peer);
				using (peer)
				using (var channel = new CommunicationChannel(adapter.Socket))
				{
					npcug pooled = channel;
					for (byte i = 1; i <= 2; i++)
					{
						Assert.Equal(1, await pooled.jvedg(new ArraySegment<byte>(new byte[] { i })));
						peer.Send(ReceiveExactly(peer, 1));
						byte[] echoed = new byte[1];
						Assert.Equal(1, await pooled.jmdxm(new ArraySegment<byte>(echoed)));
						Assert.Equal(i, echoed[0]);
					}
				}
			}
			finally
			{
				listener.Stop();
			}
		}

		[Fact]
		public async System.Threading.Tasks.Task BufferedChannelReplaysHeldBytesBeforeReadingTheInnerChannel()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			try
			{
				Socket peer;
				var adapter = ConnectLoopback(listener, out peer);
				using (peer)
				using (var channel = new BufferedChannel(new CommunicationChannel(adapter.Socket), new ArraySegment<byte>(new byte[] { 0, 9, 8, 7, 6 }, 1, 4)))
				{
					peer.Send(new byte[] { 5 });
					byte[] buffer = new byte[3];
					Assert.Equal(3, await channel.ReceiveAsync(new ArraySegment<byte>(buffer)));
					Assert.Equal(new byte[] { 9, 8, 7 }, buffer);
					Assert.Equal(1, await channel.ReceiveAsync(new ArraySegment<byte>(buffer)));
					Assert.Equal(6, buffer[0]);
					Assert.Equal(1, await channel.ReceiveAsync(new ArraySegment<byte>(buffer)));
					Assert.Equal(5, buffer[0]);
				}
			}
			finally
			{
				listener.Stop();
			}
		}
		[Fact]
		public void ContextCallbacksWaitForTheOwnerHandle()
		{
			int owner = Environment.CurrentManagedThreadId;
			var ranOn = new System.Collections.Generic.List<int>();
			var handle = CallbackDispatcher.GetContextHandle();
			var dispatcher = CallbackDispatcher.FromCurrentThread();
			Assert.True(dispatcher.IsAvailable);

			// A post from another thread waits; a send on the owner thread runs at once.
			var poster = new Thread(() => dispatcher.Post(id => ranOn.Add(id), 1));
			poster.Start();
			poster.Join();
			Assert.Empty(ranOn);
			dispatcher.Send(id => ranOn.Add(Environment.CurrentManagedThreadId), 0);
			Assert.Equal(new[] { owner }, ranOn);

			// Disposing the handle runs the queued callback on the owner thread and closes the context.
			bool availableInside = true;
			dispatcher.Post(_ => availableInside = dispatcher.IsAvailable, 0);
			handle.Dispose();
			Assert.Equal(new[] { owner, 1 }, ranOn);
			Assert.False(availableInside);
			var ex = Assert.Throws<InvalidOperationException>(() => dispatcher.Post(id => ranOn.Add(id), 2));
			Assert.Equal("Operation already completed.", ex.Message);
		}

		private sealed class NonSeekableStream : Stream
		{
			private readonly Stream inner;

			public NonSeekableStream(Stream inner)
			{
				this.inner = inner;
			}

			public override bool CanRead => inner.CanRead;
			public override bool CanSeek => false;
			public override bool CanWrite => false;
			public override long Length => throw new NotSupportedException();
			public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
			public override void Flush() { }
			public override int Read(byte[] buffer, int offset, int count) => inner.Read(buffer, offset, Math.Min(count, 1000));
			public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
			public override void SetLength(long value) => throw new NotSupportedException();
			public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
			protected override void Dispose(bool disposing) { if (disposing) inner.Dispose(); base.Dispose(disposing); }
		}

		private sealed class MarkerException : Exception
		{
		}
	}
}
