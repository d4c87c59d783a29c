using System;

namespace Rebex.Net.Logging
{
	/// <summary>
	/// The exception thrown when a log writer source cannot be registered.
	/// </summary>
	internal class LoggingException : Exception
	{
		internal LoggingException(string message)
			: base(message)
		{
		}
	}
}
