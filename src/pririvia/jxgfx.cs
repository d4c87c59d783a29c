using System;
using System.Threading.Tasks;

namespace pririvia
{
	/// <summary>
	/// Work given as a delegate.
	/// </summary>
	internal class jxgfx : wdwwu
	{
		private readonly Func<Task> action;

		public jxgfx(Func<Task> action)
		{
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}
			this.action = action;
		}

		public override Task ceaxt()
		{
			return this.action();
		}
	}
}
