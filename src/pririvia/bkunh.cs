namespace pririvia
{
	/// <summary>
	/// The buffer context of a TLS dataflow operation; pooled ones go back to their pool when released.
	/// </summary>
	internal class bkunh : DataflowContext
	{
		private int minIncomingBufferSize;

		private string protocolName;

		private bool supportShuttingDown;

		private int increment;

		private znmca<bkunh> pool;

		public bkunh() : base(null, null)
		{
		}

		public bkunh(int minIncomingBufferSize, string protocolName, DataflowRequest bufferType, bool supportShuttingDown, Logger log) : base(bufferType, log)
		{
			this.minIncomingBufferSize = minIncomingBufferSize;
			this.protocolName = protocolName;
			this.supportShuttingDown = supportShuttingDown;
		}

		public static bkunh wjkbr()
		{
			return new bkunh();
		}

		/// <summary>
		/// Prepares a pooled buffer for an operation.
		/// </summary>
		public void wydba(int minIncomingBufferSize, string protocolName, DataflowRequest bufferType, bool supportShuttingDown, Logger log, int increment, znmca<bkunh> pool)
		{
			this.minIncomingBufferSize = minIncomingBufferSize;
			this.protocolName = protocolName;
			this.supportShuttingDown = supportShuttingDown;
			this.increment = increment;
			this.pool = pool;
			this.lfuzg(bufferType, log);
		}

		protected override void mrldh()
		{
			znmca<bkunh> owner = this.pool;
			if (owner != null)
			{
				this.pool = null;
				owner.kqaec(this);
			}
		}

		public override string ToString()
		{
			return this.protocolName + " buffer";
		}
	}
}
