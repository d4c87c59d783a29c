namespace Rebex
{
	/// <summary>
	/// Specifies the level of detail of a log message; a writer logs the messages at or above its own level.
	/// </summary>
	/// <remarks>
	/// The numeric values are relied on: the SSH session compares a writer's level with 10 and 20, and writes
	/// packet data at level 0, below <see cref="Verbose"/>.
	/// </remarks>
	public enum LogLevel
	{
		/// <summary>
		/// The most detailed messages, such as the data of each packet.
		/// </summary>
		Verbose = 10,

		/// <summary>
		/// Messages that help to find the cause of a problem.
		/// </summary>
		Debug = 20,

		/// <summary>
		/// The main steps of an operation.
		/// </summary>
		Info = 30,

		/// <summary>
		/// Errors only.
		/// </summary>
		Error = 40,
	}
}
