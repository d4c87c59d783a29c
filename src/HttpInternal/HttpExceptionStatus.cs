namespace HttpInternal
{
	/// <summary>
	/// Kinds of HTTP failure. The values shared with <see cref="System.Net.WebExceptionStatus"/>
	/// carry the same numbers, so one converts to the other by a cast; the kinds it lacks come
	/// after its last value.
	/// </summary>
	internal enum HttpExceptionStatus
	{
		NameResolutionFailure = 1,
		ConnectFailure = 2,
		ReceiveFailure = 3,
		RequestCanceled = 6,
		ProtocolError = 7,
		ConnectionClosed = 8,
		TrustFailure = 9,
		SecureChannelFailure = 10,
		ServerProtocolViolation = 11,
		Timeout = 14,
		ProxyNameResolutionFailure = 15,
		UnknownError = 16,

		CannotConnect = ConnectFailure,
		SocketFailure = 22,
		ConnectionTimeout = Timeout,
	}
}
