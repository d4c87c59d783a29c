namespace Rebex.Net
{
	/// <summary>
	/// Specifies the general kind of a <see cref="NetworkSessionException"/>.
	/// </summary>
	public enum NetworkSessionExceptionStatus
	{
		/// <summary>
		/// The error does not fall into any of the other kinds.
		/// </summary>
		UnclassifiableError = 0,

		/// <summary>
		/// The host name could not be resolved.
		/// </summary>
		NameResolutionFailure = 1,

		/// <summary>
		/// The remote end could not be reached.
		/// </summary>
		ConnectFailure = 2,

		/// <summary>
		/// The connection failed at the socket level.
		/// </summary>
		SocketError = 3,

		/// <summary>
		/// The operation was aborted by the caller.
		/// </summary>
		OperationAborted = 4,

		/// <summary>
		/// The remote end aborted the exchange.
		/// </summary>
		Aborted = 5,

		/// <summary>
		/// The server replied with a protocol-level error.
		/// </summary>
		ProtocolError = 6,

		/// <summary>
		/// The connection was closed prematurely.
		/// </summary>
		ConnectionClosed = 7,

		/// <summary>
		/// The server's reply did not follow the protocol.
		/// </summary>
		ServerProtocolViolation = 8,

		/// <summary>
		/// No reply arrived within the time-out period.
		/// </summary>
		Timeout = 9,
	}
}
