using System;
using System.Threading.Tasks;

namespace pririvia
{
	/// <summary>
	/// What a TLS dataflow channel is built from: its id, its settings and logger, the contexts of
	/// its operations and the handler of its errors.
	/// </summary>
	internal class yqxla
	{
		private readonly Func<DataflowRequest, DataflowContext> contextFactory;

		public yqxla(int channelId, Func<Task> disposeAction, Func<DataflowRequest, DataflowContext> contextFactory, Func<DataflowFailure, DataflowContext, Task> errorHandler, dwcfb settings, Logger log)
		{
			if (contextFactory == null)
			{
				throw new ArgumentNullException("contextFactory");
			}
			if (settings == null)
			{
				throw new ArgumentNullException("settings");
			}
			this.opfwz = channelId;
			this.ljdse = disposeAction ?? (() => TaskHelper.CompletedTask);
			this.contextFactory = contextFactory;
			this.zvxmn = errorHandler;
			this.vzesi = settings;
			this.xtvxf = log ?? widbd.yjovd;
		}

		public int opfwz { get; private set; }

		/// <summary>
		/// Runs when the channel is disposed.
		/// </summary>
		public Func<Task> ljdse { get; private set; }

		/// <summary>
		/// Gives the context of an operation, bound to that operation.
		/// </summary>
		public Func<DataflowRequest, DataflowContext> dnahi
		{
			get
			{
				return operation =>
				{
					DataflowContext context = this.contextFactory(operation);
					if (context.tmvfy != operation)
					{
						context.lfuzg(operation, this.xtvxf);
					}
					return context;
				};
			}
		}

		public Func<DataflowFailure, DataflowContext, Task> zvxmn { get; private set; }

		public dwcfb vzesi { get; private set; }

		public Logger xtvxf { get; private set; }
	}
}
