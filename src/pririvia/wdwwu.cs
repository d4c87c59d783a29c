using System.Threading.Tasks;

namespace pririvia
{
	/// <summary>
	/// A unit of work the dataflow channel runs in its order of operations.
	/// </summary>
	internal abstract class wdwwu : itgee
	{
		private readonly TaskSource<int> completion = new TaskSource<int>();

		/// <summary>
		/// The completion of the work.
		/// </summary>
		public TaskSource<int> sexfw
		{
			get { return this.completion; }
		}

		/// <summary>
		/// Does the work.
		/// </summary>
		public abstract Task ceaxt();

		/// <summary>
		/// The context errors of the work are reported with.
		/// </summary>
		public virtual DataflowContext faeaa()
		{
			return iolih.hhhtf;
		}

		/// <summary>
		/// Ends the work.
		/// </summary>
		public virtual void enbsy()
		{
			this.completion.TrySetResult(0);
		}

		public Task tghpu(uiixp channel)
		{
			return channel.gbieg(this);
		}
	}
}
