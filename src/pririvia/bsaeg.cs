using System;
using System.Threading;
using System.Threading.Tasks;

namespace pririvia
{
	/// <summary>
	/// The base of the dataflow channel's operations.
	/// </summary>
	internal abstract class bsaeg : DataflowRequest
	{
		private readonly bfdop kind;

		private readonly long id;

		private readonly int channelId;

		private readonly ArraySlice<byte> buffer;

		private readonly TaskSource<int> completion;

		private readonly CancellationToken cancellationToken;

		private readonly CancellationTokenSource cancellationSource;

		private readonly TimeSpan timeout;

		private int messageCount;

		private bool delivered;

		protected bsaeg(bfdop kind, ArraySlice<byte> buffer, int channelId, long id, TaskSource<int> completion, CancellationTokenSource cancellationSource, CancellationToken cancellationToken, TimeSpan timeout)
		{
			this.kind = kind;
			this.buffer = buffer;
			this.channelId = channelId;
			this.id = id;
			this.completion = completion ?? new TaskSource<int>();
			this.cancellationSource = cancellationSource ?? new CancellationTokenSource();
			this.cancellationToken = cancellationToken;
			this.timeout = timeout;
			this.messageCount = 1;
		}

		public bfdop onvyv
		{
			get { return this.kind; }
		}

		public long knopm
		{
			get { return this.id; }
		}

		public ArraySlice<byte> vopyh
		{
			get { return this.buffer; }
		}

		public TaskSource<int> inotm
		{
			get { return this.completion; }
		}

		public Task<int> zjdfm
		{
			get { return this.completion.Task; }
		}

		public bool rfbjs
		{
			get { return this.buffer.IsEmpty; }
		}

		public bool pctzv
		{
			get { return this.cancellationSource.IsCancellationRequested || this.cancellationToken.IsCancellationRequested; }
		}

		public CancellationToken zdrcs
		{
			get { return this.cancellationToken; }
		}

		public CancellationTokenSource gwmkt
		{
			get { return this.cancellationSource; }
		}

		public TimeSpan zxvhm
		{
			get { return this.timeout; }
		}

		public int fbfel
		{
			get { return this.messageCount; }
		}

		public qoeut ixdpr { get; set; }

		/// <summary>
		/// Whether data were delivered to the operation's buffer.
		/// </summary>
		public bool fyjhj
		{
			get { return this.delivered; }
		}

		public void bqmlc(int amount)
		{
			this.messageCount += amount;
		}

		/// <summary>
		/// Starts counting the messages of a new batch.
		/// </summary>
		internal void iotkd()
		{
			this.messageCount = 1;
			this.ixdpr = null;
		}

		public void zpafd(int result)
		{
			this.completion.TrySetResult(result);
		}

		public void Fail(Exception error)
		{
			this.completion.TrySetException(error);
		}

		public void ujwwn()
		{
			this.delivered = true;
		}

		public virtual void ydost()
		{
		}

		public override string ToString()
		{
			return StringUtil.Format("{0} #{1} (channel {2})", new object[] { this.GetType().Name, this.id, this.channelId });
		}
	}
}
