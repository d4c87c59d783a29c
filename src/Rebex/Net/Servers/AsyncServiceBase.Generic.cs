using LogWriter = pririvia.Logger;

namespace Rebex.Net.Servers
{
	/// <summary>
	/// Serves as a base class for service implementations based on <see cref="AsyncServiceBase"/> lifecycle.
	/// </summary>
	internal abstract class AsyncServiceBase<T> : AsyncServiceBase
	{
		internal AsyncServiceBase()
			: base(new LogWriter(typeof(T)))
		{
		}
	}
}
