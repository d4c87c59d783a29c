namespace pririvia
{
	/// <summary>
	/// The context of one dataflow operation: the operation, the logger, and whether the
	/// operation's result was taken over.
	/// </summary>
	internal class DataflowContext
	{
		private DataflowRequest operation;

		private Logger log;

		private bool acknowledged;

		public DataflowContext(DataflowRequest operation, Logger log)
		{
			this.operation = operation;
			this.log = log ?? widbd.yjovd;
		}

		/// <summary>
		/// The operation this context serves.
		/// </summary>
		public DataflowRequest tmvfy
		{
			get { return this.operation; }
		}

		public Logger rkdhy
		{
			get { return this.log; }
		}

		/// <summary>
		/// Whether the operation's result was taken over (see uwuak).
		/// </summary>
		public bool joksh
		{
			get { return this.acknowledged; }
		}

		/// <summary>
		/// Marks the operation's result as taken over; the context is released.
		/// </summary>
		public void uwuak()
		{
			this.acknowledged = true;
			this.mrldh();
		}

		/// <summary>
		/// Binds the context to the operation it serves now.
		/// </summary>
		internal void lfuzg(DataflowRequest operation, Logger log)
		{
			this.operation = operation;
			this.log = log ?? widbd.yjovd;
			this.acknowledged = false;
		}

		/// <summary>
		/// Called when the context is released.
		/// </summary>
		protected virtual void mrldh()
		{
		}
	}
}
