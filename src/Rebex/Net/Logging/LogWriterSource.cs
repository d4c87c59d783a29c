using System;

namespace Rebex.Net.Logging
{
	/// <summary>
	/// The place an object's log goes to: the writer the object's owner assigned, with the handle
	/// and type under which the object registered it.
	/// </summary>
	internal sealed class LogWriterSource
	{
		internal LogWriterHandle Handle { get; set; }

		internal Type ObjectType { get; set; }

		internal ILogWriter Writer { get; set; }
	}
}
