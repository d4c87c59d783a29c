namespace Rebex.Net
{
	/// <summary>
	/// Specifies the kind of failure a <see cref="ProxySocketException"/> reports.
	/// </summary>
	public enum ProxySocketExceptionStatus
	{
		/// <summary>
		/// The failure fits none of the other kinds.
		/// </summary>
		UnclassifiableError = 0,

		/// <summary>
		/// The remote host name could not be resolved.
		/// </summary>
		NameResolutionFailure = 1,

		/// <summary>
		/// The remote host could not be reached.
		/// </summary>
		ConnectFailure = 2,

		/// <summary>
		/// An error occurred while receiving data.
		/// </summary>
		ReceiveFailure = 3,

		/// <summary>
		/// The connection was closed before the operation finished.
		/// </summary>
		ConnectionClosed = 8,

		/// <summary>
		/// The remote end answered with something the protocol does not allow.
		/// </summary>
		ServerProtocolViolation = 11,

		/// <summary>
		/// No answer came within the timeout.
		/// </summary>
		Timeout = 14,

		/// <summary>
		/// The proxy host name could not be resolved.
		/// </summary>
		ProxyNameResolutionFailure = 15,

		/// <summary>
		/// Sending did not finish within the timeout.
		/// </summary>
		SendRetryTimeout = 21,
	}
}
