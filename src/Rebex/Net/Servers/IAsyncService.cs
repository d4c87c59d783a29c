using System.Threading;
using System.Threading.Tasks;

namespace Rebex.Net.Servers
{
	/// <summary>
	/// A service that is started and stopped asynchronously.
	/// </summary>
	internal interface IAsyncService
	{
		/// <summary>
		/// Gets the current <see cref="ServiceStatus"/>.
		/// </summary>
		ServiceStatus Status { get; }

		/// <summary>
		/// Gets the service name.
		/// </summary>
		string ServiceName { get; }

		/// <summary>
		/// Starts the service.
		/// </summary>
		/// <param name="stopToken">A <see cref="CancellationToken"/> to cancel the service lifetime operation.</param>
		Task StartAsync(CancellationToken stopToken);

		/// <summary>
		/// Stops the service.
		/// </summary>
		Task StopAsync();

		/// <summary>
		/// Gets or sets the log writer.
		/// </summary>
		ILogWriter LogWriter { get; set; }
	}
}
