namespace Rebex.Net.Servers
{
	/// <summary>
	/// The lifecycle states of an <see cref="IAsyncService"/>.
	/// </summary>
	internal enum ServiceStatus
	{
		/// <summary>
		/// The service has not been started yet.
		/// </summary>
		NotStarted,

		/// <summary>
		/// The service is starting.
		/// </summary>
		Starting,

		/// <summary>
		/// The service is running.
		/// </summary>
		Running,

		/// <summary>
		/// The service is stopping.
		/// </summary>
		Stopping,

		/// <summary>
		/// The service has stopped.
		/// </summary>
		Stopped,

		/// <summary>
		/// Starting or stopping the service failed.
		/// </summary>
		Faulted,

		/// <summary>
		/// The service has been disposed.
		/// </summary>
		Disposed,
	}
}
