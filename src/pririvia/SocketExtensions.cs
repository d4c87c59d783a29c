using System;
using System.Threading;
using System.Threading.Tasks;

namespace pririvia
{
	// Extensions to channel types with timeout operation methods.
	internal static class SocketExtensions
	{
		#region SendReceiveAsync extensions...

		// Execute ReceiveAsync operation within specified timeout
		public static Task<int> ReceiveWithTimeoutAsync(this afufr channel, ArraySegment<byte> buffer, int timeoutMs)
		{
			if (channel == null)
			{
				throw new ArgumentNullException("channel");
			}
			return (channel.ReceiveAsync(buffer).TimeoutAfter(TimeSpan.FromMilliseconds(timeoutMs)));
		}
	
		// Execute ReceiveAsync operation within specified timeout
		public static Task<int> ReceiveWithTimeoutAsync(this afufr channel, ArraySegment<byte> buffer, TimeSpan timeout)
		{
			if (channel == null)
			{
				throw new ArgumentNullException("channel");
			}
			return (channel.ReceiveAsync(buffer).TimeoutAfter(timeout));
		}
	
		// Execute ReceiveAsync operation with cancellation support
		public static Task<int> ReceiveWithCancellationAsync(this afufr channel, ArraySegment<byte> buffer, CancellationToken cancellation)
		{
			if (channel == null)
			{
				throw new ArgumentNullException("channel");
			}
			return (channel.ReceiveAsync(buffer).WithCancellation(cancellation));
		}

		// Execute ReceiveAsync operation within specified timeout with cancellation support
		public static Task<int> ReceiveWithTimeoutAsync(this afufr channel, ArraySegment<byte> buffer, int timeoutMs, CancellationToken cancellation)
		{
			if (channel == null)
			{
				throw new ArgumentNullException("channel");
			}
			return (channel.ReceiveAsync(buffer).zywzy(TimeSpan.FromMilliseconds(timeoutMs), cancellation));
		}
	
		// Execute ReceiveAsync operation within specified timeout with cancellation support
		public static Task<int> ReceiveWithTimeoutAsync(this afufr channel, ArraySegment<byte> buffer, TimeSpan timeout, CancellationToken cancellation)
		{
			if (channel == null)
			{
				throw new ArgumentNullException("channel");
			}
			return (channel.ReceiveAsync(buffer).zywzy(timeout, cancellation));
		}

		#region Extensions for ISocketChannel channels...

		// Extensions for ISocketChannel channels

		// Execute SendAsync asynchronous operation within specified timeout
		public static Task<int> SendWithTimeoutAsync(this ervld channel, ArraySegment<byte> buffer, int timeoutMs)
		{
			if (channel == null)
			{
				throw new ArgumentNullException("channel");
			}
			return channel.SendAsync(buffer).TimeoutAfter(TimeSpan.FromMilliseconds(timeoutMs));
		}

		// Execute SendAsync asynchronous operation within specified timeout
		public static Task<int> SendWithTimeoutAsync(this ervld channel, ArraySegment<byte> buffer, TimeSpan timeout)
		{
			if (channel == null)
			{
				throw new ArgumentNullException("channel");
			}
			return channel.SendAsync(buffer).TimeoutAfter(timeout);
		}

		// Execute SendAsync asynchronous operation with cancellation support
		public static Task<int> SendWithCancellationAsync(this ervld channel, ArraySegment<byte> buffer, CancellationToken cancellation)
		{
			if (channel == null)
			{
				throw new ArgumentNullException("channel");
			}
			return channel.SendAsync(buffer).WithCancellation(cancellation);
		}

		// Execute SendAsync operation within specified timeout with cancellation support
		public static Task<int> SendWithTimeoutAsync(this ervld channel, ArraySegment<byte> buffer, TimeSpan timeout, CancellationToken cancellation)
		{
			if (channel == null)
			{
				throw new ArgumentNullException("channel");
			}
			return channel.SendAsync(buffer).zywzy(timeout, cancellation);
		}

		// Execute SendAsync operation within specified timeout with cancellation support
		public static Task<int> SendWithTimeoutAsync(this ervld channel, ArraySegment<byte> buffer, int timeoutMs, CancellationToken cancellation)
		{
			if (channel == null)
			{
				throw new ArgumentNullException("channel");
			}
			return channel.SendAsync(buffer).zywzy(TimeSpan.FromMilliseconds(timeoutMs), cancellation);
		}
	
		#endregion
	
		#endregion

		#region Receive/Send timeout extensions for Channels...

		// Execute Channel::ReceiveAsync operation within specified timeout with cancellation support
		public static Task<int> ReceiveDisposingOnTimeoutAsync(this afufr channel, ArraySegment<byte> buffer, int timeoutMs, CancellationToken cancellation)
		{
			if (channel == null)
			{
				throw new ArgumentNullException("channel");
			}
			return (channel.ReceiveAsync(buffer).zywzy(TimeSpan.FromMilliseconds(timeoutMs), cancellation).ContinueOnDefault(temp => GetResultOrDisposeOnTimeout(channel, temp)));
		}

		// Execute Channel::ReceiveAsync operation within specified timeout with cancellation support
		public static Task<int> ReceiveDisposingOnTimeoutAsync(this afufr channel, ArraySegment<byte> buffer, TimeSpan timeout, CancellationToken cancellation)
		{
			if (channel == null)
			{
				throw new ArgumentNullException("channel");
			}
			return (channel.ReceiveAsync(buffer).zywzy(timeout, cancellation).ContinueOnDefault(temp => GetResultOrDisposeOnTimeout(channel, temp)));
		}

		// Execute Channel::ReceiveAsync operation within specified timeout
		public static Task<int> ReceiveDisposingOnTimeoutAsync(this afufr channel, ArraySegment<byte> buffer, int timeoutMs)
		{
			if (channel == null)
			{
				throw new ArgumentNullException("channel");
			}
			return (channel.ReceiveAsync(buffer).TimeoutAfter(TimeSpan.FromMilliseconds(timeoutMs)).ContinueOnDefault(temp => GetResultOrDisposeOnTimeout(channel, temp)));
		}
	
		// Execute Channel::ReceiveAsync operation within specified timeout
		public static Task<int> ReceiveDisposingOnTimeoutAsync(this afufr channel, ArraySegment<byte> buffer, TimeSpan timeout)
		{
			if (channel == null)
			{
				throw new ArgumentNullException("channel");
			}
			return (channel.ReceiveAsync(buffer).TimeoutAfter(timeout).ContinueOnDefault(temp => GetResultOrDisposeOnTimeout(channel, temp)));
		}
	
		#region Extensions to Channel::SendAync for ISocketChannel type...

		// Execute Channel::SendAync operation within specified timeout with cancellation support
		public static Task<int> SendDisposingOnTimeoutAsync(this ervld channel, ArraySegment<byte> buffer, int timeoutMs, CancellationToken cancellation)
		{
			if (channel == null)
			{
				throw new ArgumentNullException("channel");
			}
			return (channel.SendAsync(buffer).zywzy(TimeSpan.FromMilliseconds(timeoutMs), cancellation).ContinueOnDefault(temp => GetResultOrDisposeOnTimeout(channel, temp)));
		}

		// Execute Channel::SendAync operation within specified timeout with cancellation support
		public static Task<int> SendDisposingOnTimeoutAsync(this ervld channel, ArraySegment<byte> buffer, TimeSpan timeout, CancellationToken cancellation)
		{
			if (channel == null)
			{
				throw new ArgumentNullException("channel");
			}
			return (channel.SendAsync(buffer).zywzy(timeout, cancellation).ContinueOnDefault(temp => GetResultOrDisposeOnTimeout(channel, temp)));
		}

		// Execute Channel::SendAync operation within specified timeout
		public static Task<int> SendDisposingOnTimeoutAsync(this ervld channel, ArraySegment<byte> buffer, TimeSpan timeout)
		{
			if (channel == null)
			{
				throw new ArgumentNullException("channel");
			}
			return (channel.SendAsync(buffer).TimeoutAfter(timeout).ContinueOnDefault(temp => GetResultOrDisposeOnTimeout(channel, temp)));
		}
	
		// Execute Channel::SendAync operation within specified timeout
		public static Task<int> SendDisposingOnTimeoutAsync(this ervld channel, ArraySegment<byte> buffer, int timeoutMs)
		{
			if (channel == null)
			{
				throw new ArgumentNullException("channel");
			}
			return (channel.SendAsync(buffer).TimeoutAfter(TimeSpan.FromMilliseconds(timeoutMs)).ContinueOnDefault(temp => GetResultOrDisposeOnTimeout(channel, temp)));
		}

		#endregion Extensions to Channel::SendAsync for ISocketChannel type

		#region Extensions to Channel::ReceiveAsync<byte> for ISimpleChannel type

		// Receive data until the whole buffer is filled
		public static async Task ReceiveAllAsync(this afufr channel, ArraySlice<byte> data)
		{
			int remaining = data.Count;
			while (remaining > 0)
			{
				int bytesRead = await channel.ReceiveAsync((ArraySegment<byte>)data.Skip(data.Count - remaining)).ConfigureAwait(false);
				if (bytesRead == 0)
				{
					throw new System.IO.EndOfStreamException();
				}
				remaining -= bytesRead;
			}
		}

		#endregion Extensions to Channel::ReceiveAsync<byte> for ISimpleChannel type

		#region Extensions to send a whole buffer for ISocketChannel type

		// Send the whole buffer
		public static Task SendAllAsync(this ervld channel, ArraySlice<byte> data)
		{
			return (SendAllCoreAsync(channel, data, CancellationToken.None));
		}

		// Send the whole buffer with cancellation support
		public static Task SendAllAsync(this ervld channel, ArraySlice<byte> data, CancellationToken cancellation)
		{
			if (channel == null)
			{
				throw new ArgumentNullException("channel");
			}
			return (SendAllCoreAsync(channel, data, cancellation).vrhia(cancellation));
		}

		// Send the whole buffer within specified timeout
		public static Task SendAllAsync(this ervld channel, ArraySlice<byte> data, int timeoutMs)
		{
			if (channel == null)
			{
				throw new ArgumentNullException("channel");
			}
			return (SendAllAsync(channel, data).TimeoutAfter(TimeSpan.FromMilliseconds(timeoutMs)));
		}

		// Send the whole buffer within specified timeout
		public static Task SendAllAsync(this ervld channel, ArraySlice<byte> data, TimeSpan timeout)
		{
			if (channel == null)
			{
				throw new ArgumentNullException("channel");
			}
			return (SendAllAsync(channel, data).TimeoutAfter(timeout));
		}

		// Send the whole buffer with cancellation support
		public static Task SendAllAsync(this ervld channel, ArraySegment<byte> data, CancellationToken cancellation)
		{
			if (channel == null)
			{
				throw new ArgumentNullException("channel");
			}
			if (data.Array == null)
			{
				throw new ArgumentException("Array cannot be null.", "data");
			}
			return (SendAllCoreAsync(channel, (ArraySlice<byte>)data, cancellation).vrhia(cancellation));
		}

		// Send the whole buffer within specified timeout with cancellation support
		public static Task SendAllAsync(this ervld channel, ArraySlice<byte> data, TimeSpan timeout, CancellationToken cancellation)
		{
			if (channel == null)
			{
				throw new ArgumentNullException("channel");
			}
			return (SendAllCoreAsync(channel, data, cancellation).xawxf(timeout, cancellation));
		}

		// Send the whole buffer within specified timeout with cancellation support
		public static Task SendAllAsync(this ervld channel, ArraySlice<byte> data, int timeoutMs, CancellationToken cancellation)
		{
			if (channel == null)
			{
				throw new ArgumentNullException("channel");
			}
			return (SendAllCoreAsync(channel, data, cancellation).xawxf(TimeSpan.FromMilliseconds(timeoutMs), cancellation));
		}

		// Send the whole buffer within specified timeout with cancellation support, the channel is disposed on timeout
		public static Task SendAllDisposingOnTimeoutAsync(this ervld channel, ArraySegment<byte> data, int timeoutMs, CancellationToken cancellation)
		{
			if (channel == null)
			{
				throw new ArgumentNullException("channel");
			}
			return (SendAllAsync(channel, data, cancellation).xawxf(TimeSpan.FromMilliseconds(timeoutMs), cancellation).ContinueOnDefault((Task temp) => DisposeOnTimeout(channel, temp)));
		}

		// Send the whole buffer within specified timeout with cancellation support, the channel is disposed on timeout
		public static Task SendAllDisposingOnTimeoutAsync(this ervld channel, ArraySegment<byte> data, TimeSpan timeout, CancellationToken cancellation)
		{
			if (channel == null)
			{
				throw new ArgumentNullException("channel");
			}
			return (SendAllAsync(channel, data, cancellation).xawxf(timeout, cancellation).ContinueOnDefault((Task temp) => DisposeOnTimeout(channel, temp)));
		}

		// Send the whole buffer within specified timeout, the channel is disposed on timeout
		public static Task SendAllDisposingOnTimeoutAsync(this ervld channel, ArraySegment<byte> data, TimeSpan timeout)
		{
			if (channel == null)
			{
				throw new ArgumentNullException("channel");
			}
			return (SendAllAsync(channel, (ArraySlice<byte>)data).TimeoutAfter(timeout).ContinueOnDefault((Task temp) => DisposeOnTimeout(channel, temp)));
		}

		// Send the whole buffer within specified timeout, the channel is disposed on timeout
		public static Task SendAllDisposingOnTimeoutAsync(this ervld channel, ArraySegment<byte> data, int timeoutMs)
		{
			if (channel == null)
			{
				throw new ArgumentNullException("channel");
			}
			return (SendAllAsync(channel, (ArraySlice<byte>)data).TimeoutAfter(TimeSpan.FromMilliseconds(timeoutMs)).ContinueOnDefault((Task temp) => DisposeOnTimeout(channel, temp)));
		}

		#endregion Extensions to send a whole buffer for ISocketChannel type

		#endregion Receive/Send timeout extensions for Channels...

		#region Helpers...

		// Dispose the channel on timeout, then return the operation result
		private static int GetResultOrDisposeOnTimeout(IDisposable channel, Task<int> task)
		{
			if (IsTimedOut(task))
			{
				channel.Dispose(); // IMPORTANT!!! Dispose the channel to not let asynchronous operation to be executed in background!!!
			}
			TaskExtensions.WaitAndUnwrap(task);
			return (task.Result);
		}

		// Dispose the channel on timeout
		private static void DisposeOnTimeout(IDisposable channel, Task task)
		{
			if (IsTimedOut(task))
			{
				channel.Dispose(); // IMPORTANT!!! Dispose the channel to not let asynchronous operation to be executed in background!!!
			}
		}

		// Did the operation fail with a timeout?
		private static bool IsTimedOut(Task task)
		{
			return (task.IsFaulted && task.Exception != null && task.Exception.InnerExceptions != null && task.Exception.InnerExceptions.Count > 0 && task.Exception.InnerExceptions[0] is TimeoutException);
		}

		// Send data until the whole buffer is written
		private static async Task SendAllCoreAsync(ervld channel, ArraySlice<byte> data, CancellationToken cancellation)
		{
			while (!data.IsEmpty)
			{
				cancellation.ThrowIfCancellationRequested();
				int bytesWritten = await channel.SendAsync((ArraySegment<byte>)data).ConfigureAwait(false);
				data = data.Skip(bytesWritten);
			}
		}

		#endregion Helpers...
	}
}
