using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;

namespace pririvia
{
	/// <summary>
	/// An unbounded first-in first-out queue whose readers wait asynchronously.
	/// </summary>
	internal sealed class lzqqj<T> : IDisposable
	{
		/// <summary>
		/// An item taken from the queue.
		/// </summary>
		public struct jqube
		{
			public jqube(T item)
			{
				this.Item = item;
			}

			public T Item { get; }
		}

		private readonly Channel<T> channel = Channel.CreateUnbounded<T>();

		/// <summary>
		/// Adds an item.
		/// </summary>
		public Task dhrzc(T item)
		{
			return this.channel.Writer.WriteAsync(item).AsTask();
		}

		/// <summary>
		/// Takes the next item, waiting for one if the queue is empty.
		/// </summary>
		public async Task<jqube> exxgh(CancellationToken cancellationToken)
		{
			try
			{
				return new jqube(await this.channel.Reader.ReadAsync(cancellationToken).ConfigureAwait(false));
			}
			catch (ChannelClosedException ex)
			{
				throw new OperationCanceledException("The queue has been disposed.", ex);
			}
		}

		/// <summary>
		/// Takes all the items now in the queue.
		/// </summary>
		public T[] pootg()
		{
			List<T> items = new List<T>();
			T item;
			while (this.channel.Reader.TryRead(out item))
				items.Add(item);
			return items.ToArray();
		}

		public void Dispose()
		{
			this.channel.Writer.TryComplete();
		}
	}
}
