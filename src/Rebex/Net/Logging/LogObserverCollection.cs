using System.Collections.ObjectModel;

namespace Rebex.Net.Logging
{
	/// <summary>
	/// The writers that observe an object's log.
	/// </summary>
	internal sealed class LogObserverCollection : Collection<ILogWriter>
	{
	}
}
