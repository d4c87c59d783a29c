using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Rebex.Net.Servers
{
	/// <summary>
	/// Wraps a web server so that it can be started again after it has been stopped.
	/// </summary>
	internal class WebServer : IAsyncService
	{
		private WebServerBase m_serverBase;

		public WebServer(EndPoint endPoint, string serverName, WebRequestHandler requestHandler)
		{
			m_serverBase = new WebServerBase(endPoint, serverName, requestHandler);
		}

		public ServiceStatus Status => m_serverBase.Status;

		public string ServiceName => m_serverBase.ServiceName;

		public Task StartAsync()
		{
			return StartAsync(CancellationToken.None);
		}

		/// <summary>
		/// Starts the web server, creating a new one with the same settings when the current one has been stopped.
		/// </summary>
		/// <param name="stopToken">A <see cref="CancellationToken" /> to cancel the service lifetime operation.</param>
		public async Task StartAsync(CancellationToken stopToken)
		{
			if (m_serverBase.Status == ServiceStatus.Stopped)
			{
				var server = new WebServerBase(EndPoint, m_serverBase.ServerName, RequestHandler);
				server.LogWriter = LogWriter;
				server.MaxConnections = MaxConnections;
				server.KeepAlive = KeepAlive;
				server.ReceiveTimeout = ReceiveTimeout;
				server.SendTimeout = SendTimeout;

				await m_serverBase.DisposeAsync().ConfigureAwait(false);
				m_serverBase = server;
			}

			await m_serverBase.StartAsync(stopToken).ConfigureAwait(false);
			await m_serverBase.ListeningStarted.ConfigureAwait(false);
		}

		public Task StopAsync()
		{
			return m_serverBase.StopAsync();
		}

		public ILogWriter LogWriter
		{
			get => m_serverBase.LogWriter;
			set => m_serverBase.LogWriter = value;
		}

		public Task Completion => m_serverBase.Completion;

		public EndPoint EndPoint => m_serverBase.EndPoint;

		public bool IsListening => m_serverBase.IsListening;

		public int MaxConnections
		{
			get => m_serverBase.MaxConnections;
			set => m_serverBase.MaxConnections = value;
		}

		public bool? KeepAlive
		{
			get => m_serverBase.KeepAlive;
			set => m_serverBase.KeepAlive = value;
		}

		public int? ReceiveTimeout
		{
			get => m_serverBase.ReceiveTimeout;
			set => m_serverBase.ReceiveTimeout = value;
		}

		public WebRequestHandler RequestHandler => m_serverBase.RequestHandler;

		public int? SendTimeout
		{
			get => m_serverBase.SendTimeout;
			set => m_serverBase.SendTimeout = value;
		}

		public Task ListeningStarted => m_serverBase.ListeningStarted;

		public Task DisposeAsync()
		{
			return m_serverBase.DisposeAsync();
		}
	}
}
