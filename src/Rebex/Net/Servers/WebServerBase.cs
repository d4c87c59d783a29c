using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using pririvia;

namespace Rebex.Net.Servers
{
	/// <summary>
	/// A simple HTTP/1.1 server: it listens on an end point, reads the requests of each connection
	/// and sends the responses its request handler gives. It runs once; <see cref="WebServer"/> restarts it.
	/// </summary>
	internal class WebServerBase : AsyncServiceBase<WebServerBase>
	{
		private const string LogArea = "WebServer";

		private static readonly byte[] HeaderEnd = { 13, 10, 13, 10 };

		private readonly string m_serverName;
		private readonly WebRequestHandler m_requestHandler;
		private readonly TaskCompletionSource<bool> m_listeningStarted;
		private readonly TaskCompletionSource<bool> m_completion;
		private readonly HashSet<Task> m_connections;
		private EndPoint m_endPoint;
		private volatile bool m_listening;
		private int m_maxConnections;
		private bool? m_keepAlive;
		private int? m_receiveTimeout;
		private int? m_sendTimeout;

		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		/// <param name="endPoint">The end point to listen on; port 0 picks a free port.</param>
		/// <param name="serverName">The name sent in the Server header.</param>
		/// <param name="requestHandler">The handler that answers the requests.</param>
		public WebServerBase(EndPoint endPoint, string serverName, WebRequestHandler requestHandler)
		{
			if (endPoint == null)
				throw new ArgumentNullException("endPoint");
			if (requestHandler == null)
				throw new ArgumentNullException("requestHandler");

			m_endPoint = endPoint;
			m_serverName = serverName;
			m_requestHandler = requestHandler;
			m_listeningStarted = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
			m_completion = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
			m_connections = new HashSet<Task>();
			m_maxConnections = 100;
		}

		public override string ServiceName => "WebServer";

		/// <summary>
		/// Gets the name sent in the Server header.
		/// </summary>
		public string ServerName => m_serverName;

		/// <summary>
		/// Gets the handler that answers the requests.
		/// </summary>
		public WebRequestHandler RequestHandler => m_requestHandler;

		/// <summary>
		/// Gets the end point; once listening, the one the server is bound to.
		/// </summary>
		public EndPoint EndPoint => m_endPoint;

		/// <summary>
		/// Gets whether the server accepts connections.
		/// </summary>
		public bool IsListening => m_listening;

		/// <summary>
		/// Gets a task that ends when the server listens, or fails when it cannot.
		/// </summary>
		public Task ListeningStarted => m_listeningStarted.Task;

		/// <summary>
		/// Gets a task that ends when the server has stopped and its connections are closed.
		/// </summary>
		public Task Completion => m_completion.Task;

		/// <summary>
		/// Gets or sets the number of connections served at once; 0 or less means no limit.
		/// </summary>
		public int MaxConnections
		{
			get => m_maxConnections;
			set => m_maxConnections = value;
		}

		/// <summary>
		/// Gets or sets whether connections are kept open for more requests: null or true keeps them
		/// as the client asks (HTTP/1.1 by default, HTTP/1.0 on "Connection: keep-alive"), false closes each after one response.
		/// </summary>
		public bool? KeepAlive
		{
			get => m_keepAlive;
			set => m_keepAlive = value;
		}

		/// <summary>
		/// Gets or sets how long to wait for request data, in milliseconds; null waits without limit.
		/// </summary>
		public int? ReceiveTimeout
		{
			get => m_receiveTimeout;
			set => m_receiveTimeout = value;
		}

		/// <summary>
		/// Gets or sets how long sending a response may take, in milliseconds; null waits without limit.
		/// </summary>
		public int? SendTimeout
		{
			get => m_sendTimeout;
			set => m_sendTimeout = value;
		}

		/// <summary>
		/// Releases resources, stopping the server when it runs.
		/// </summary>
		public new Task DisposeAsync()
		{
			return base.DisposeAsync().AsTask();
		}

		protected override async Task RunAsync(CancellationToken stopToken)
		{
			Socket listener = null;
			try
			{
				try
				{
					listener = new Socket(m_endPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
					listener.Bind(m_endPoint);
					listener.Listen(100);
					m_endPoint = listener.LocalEndPoint;
					m_listening = true;
					m_listeningStarted.TrySetResult(true);
				}
				catch (Exception ex)
				{
					m_listeningStarted.TrySetException(ex);
					throw;
				}

				LogWriterInternal.Log(LogLevel.Info, LogArea, "Listening on {0}.", m_endPoint);

				using (var slots = new SemaphoreSlim(m_maxConnections > 0 ? m_maxConnections : int.MaxValue))
				{
					try
					{
						while (true)
						{
							await slots.WaitAsync(stopToken).ConfigureAwait(false);
							Socket socket;
							try
							{
								socket = await listener.AcceptAsync(stopToken).ConfigureAwait(false);
							}
							catch
							{
								slots.Release();
								throw;
							}
							StartConnection(socket, slots, stopToken);
						}
					}
					catch (OperationCanceledException) when (stopToken.IsCancellationRequested)
					{
					}
					finally
					{
						m_listening = false;
						listener.Dispose();
						listener = null;
					}

					Task[] connections;
					lock (m_connections)
						connections = new List<Task>(m_connections).ToArray();
					await Task.WhenAll(connections).ConfigureAwait(false);
				}

				LogWriterInternal.Log(LogLevel.Info, LogArea, "Stopped listening on {0}.", m_endPoint);
			}
			finally
			{
				m_listening = false;
				listener?.Dispose();
				m_completion.TrySetResult(true);
			}
		}

		private void StartConnection(Socket socket, SemaphoreSlim slots, CancellationToken stopToken)
		{
			Task connection = null;
			lock (m_connections)
			{
				connection = ServeConnectionAsync(socket, stopToken);
				m_connections.Add(connection);
			}
			connection.ContinueWith(task =>
			{
				lock (m_connections)
					m_connections.Remove(task);
				slots.Release();
			}, TaskScheduler.Default);
		}

		/// <summary>
		/// Serves the requests of one connection until it closes, fails or the server stops.
		/// </summary>
		private async Task ServeConnectionAsync(Socket socket, CancellationToken stopToken)
		{
			await Task.Yield();
			EndPoint remote = socket.RemoteEndPoint;
			var channel = new CommunicationChannel(socket);
			try
			{
				LogWriterInternal.Log(LogLevel.Debug, LogArea, "Connection from {0}.", remote);
				var buffer = new tusez<byte>(4096);
				bool keepAlive = true;
				while (keepAlive)
				{
					HttpResponseMessage response = null;
					HttpRequestMessage request;
					try
					{
						request = await ReceiveRequestAsync(channel, buffer, socket.LocalEndPoint, stopToken).ConfigureAwait(false);
					}
					catch (FormatException ex)
					{
						LogWriterInternal.Log(LogLevel.Info, LogArea, "Malformed request from {0}: {1}", remote, ex.Message);
						request = null;
						response = new HttpResponseMessage(HttpStatusCode.BadRequest);
					}
					catch (NotSupportedException ex)
					{
						LogWriterInternal.Log(LogLevel.Info, LogArea, "Unsupported request from {0}: {1}", remote, ex.Message);
						request = null;
						response = new HttpResponseMessage(HttpStatusCode.NotImplemented);
					}

					if (request == null && response == null)
						break;

					keepAlive = request != null && m_keepAlive != false && WantsKeepAlive(request);
					if (request != null)
					{
						LogWriterInternal.Log(LogLevel.Debug, LogArea, "{0} {1} from {2}.", request.Method, request.RequestUri.PathAndQuery, remote);
						try
						{
							response = await m_requestHandler(request, stopToken).ConfigureAwait(false) ?? new HttpResponseMessage(HttpStatusCode.NotFound);
						}
						catch (Exception ex) when (!stopToken.IsCancellationRequested)
						{
							LogWriterInternal.Log(LogLevel.Error, LogArea, "Request handler failed: {0}", ex);
							response = new HttpResponseMessage(HttpStatusCode.InternalServerError);
						}
					}

					using (response)
					{
						if (response.Headers.ConnectionClose == true)
							keepAlive = false;
						bool withBody = request == null || request.Method != HttpMethod.Head;
						await SendResponseAsync(channel, response, keepAlive, withBody, stopToken).ConfigureAwait(false);
					}
				}
			}
			catch (Exception ex)
			{
				LogWriterInternal.Log(LogLevel.Debug, LogArea, "Connection from {0} ended: {1}", remote, ex.Message);
			}
			finally
			{
				await channel.DisposeAsync().ConfigureAwait(false);
			}
		}

		/// <summary>
		/// Reads the next request; null when the connection closes before one starts.
		/// </summary>
		private async Task<HttpRequestMessage> ReceiveRequestAsync(CommunicationChannel channel, tusez<byte> buffer, EndPoint local, CancellationToken stopToken)
		{
			int headerLength;
			int scanned = 0;
			while (true)
			{
				headerLength = IndexOf(buffer.Peek(buffer.Count), HeaderEnd, scanned);
				if (headerLength >= 0)
					break;
				scanned = Math.Max(0, buffer.Count - 3);
				if (!await ReceiveMoreAsync(channel, buffer, stopToken).ConfigureAwait(false))
				{
					if (buffer.Count == 0)
						return null;
					throw new FormatException("The connection closed within the request header.");
				}
			}

			string header = Encoding.Latin1.GetString(buffer.Peek(headerLength).ToArray());
			buffer.pjnde(headerLength + HeaderEnd.Length);
			string[] lines = header.Split("\r\n");
			string[] requestLine = lines[0].Split(' ');
			if (requestLine.Length != 3 || !requestLine[1].StartsWith("/", StringComparison.Ordinal) || !requestLine[2].StartsWith("HTTP/1.", StringComparison.Ordinal))
				throw new FormatException("Invalid request line.");

			var request = new HttpRequestMessage(new HttpMethod(requestLine[0]), (Uri)null);
			request.Version = requestLine[2] == "HTTP/1.0" ? HttpVersion.Version10 : HttpVersion.Version11;
			var contentHeaders = new List<KeyValuePair<string, string>>();
			long contentLength = 0;
			for (int i = 1; i < lines.Length; i++)
			{
				int colon = lines[i].IndexOf(':');
				if (colon <= 0)
					throw new FormatException("Invalid header line.");
				string name = lines[i].Substring(0, colon).Trim();
				string value = lines[i].Substring(colon + 1).Trim();
				if (string.Equals(name, "Transfer-Encoding", StringComparison.OrdinalIgnoreCase))
					throw new NotSupportedException("Transfer-Encoding is not supported.");
				if (string.Equals(name, "Content-Length", StringComparison.OrdinalIgnoreCase))
				{
					if (!long.TryParse(value, NumberStyles.None, CultureInfo.InvariantCulture, out contentLength) || contentLength > int.MaxValue)
						throw new FormatException("Invalid Content-Length.");
				}
				else if (!request.Headers.TryAddWithoutValidation(name, value))
				{
					contentHeaders.Add(new KeyValuePair<string, string>(name, value));
				}
			}

			string host = request.Headers.Host ?? local.ToString();
			if (!Uri.TryCreate("http://" + host + requestLine[1], UriKind.Absolute, out Uri uri))
				throw new FormatException("Invalid request target.");
			request.RequestUri = uri;

			if (contentLength > 0 || contentHeaders.Count > 0)
			{
				while (buffer.Count < contentLength)
				{
					if (!await ReceiveMoreAsync(channel, buffer, stopToken).ConfigureAwait(false))
						throw new FormatException("The connection closed within the request body.");
				}
				byte[] body = buffer.Peek((int)contentLength).ToArray();
				buffer.pjnde((int)contentLength);
				request.Content = new ByteArrayContent(body);
				foreach (KeyValuePair<string, string> pair in contentHeaders)
					request.Content.Headers.TryAddWithoutValidation(pair.Key, pair.Value);
			}
			return request;
		}

		private async Task<bool> ReceiveMoreAsync(CommunicationChannel channel, tusez<byte> buffer, CancellationToken stopToken)
		{
			int received = await channel.ReceiveWithTimeoutAsync(buffer.GetFreeSpace(1024), m_receiveTimeout ?? 0, stopToken).ConfigureAwait(false);
			buffer.Commit(received);
			return received > 0;
		}

		private async Task SendResponseAsync(CommunicationChannel channel, HttpResponseMessage response, bool keepAlive, bool withBody, CancellationToken stopToken)
		{
			byte[] body = response.Content != null ? await response.Content.ReadAsByteArrayAsync(stopToken).ConfigureAwait(false) : new byte[0];
			int status = (int)response.StatusCode;

			var header = new StringBuilder();
			header.Append("HTTP/1.1 ").Append(status.ToString(CultureInfo.InvariantCulture)).Append(' ')
				.Append(response.ReasonPhrase).Append("\r\n");
			header.Append("Date: ").Append(DateTime.UtcNow.ToString("r", CultureInfo.InvariantCulture)).Append("\r\n");
			if (!string.IsNullOrEmpty(m_serverName))
				header.Append("Server: ").Append(m_serverName).Append("\r\n");
			AppendHeaders(header, response.Headers);
			if (response.Content != null)
				AppendHeaders(header, response.Content.Headers);
			if (status >= 200 && status != 204 && status != 304)
				header.Append("Content-Length: ").Append(body.Length.ToString(CultureInfo.InvariantCulture)).Append("\r\n");
			header.Append("Connection: ").Append(keepAlive ? "keep-alive" : "close").Append("\r\n\r\n");

			byte[] head = Encoding.Latin1.GetBytes(header.ToString());
			byte[] data = head;
			if (withBody && body.Length > 0 && status >= 200 && status != 204 && status != 304)
			{
				data = new byte[head.Length + body.Length];
				head.CopyTo(data, 0);
				body.CopyTo(data, head.Length);
			}
			await channel.SendAllAsync(new ArraySlice<byte>(data), m_sendTimeout ?? 0, stopToken).ConfigureAwait(false);
		}

		private static void AppendHeaders(StringBuilder header, HttpHeaders headers)
		{
			foreach (KeyValuePair<string, HeaderStringValues> pair in headers.NonValidated)
			{
				if (string.Equals(pair.Key, "Content-Length", StringComparison.OrdinalIgnoreCase)
					|| string.Equals(pair.Key, "Connection", StringComparison.OrdinalIgnoreCase)
					|| string.Equals(pair.Key, "Transfer-Encoding", StringComparison.OrdinalIgnoreCase))
					continue;
				header.Append(pair.Key).Append(": ").Append(string.Join(", ", pair.Value)).Append("\r\n");
			}
		}

		private static bool WantsKeepAlive(HttpRequestMessage request)
		{
			if (request.Headers.ConnectionClose == true)
				return false;
			if (request.Version == HttpVersion.Version10)
				return request.Headers.Connection.Contains("keep-alive", StringComparer.OrdinalIgnoreCase);
			return true;
		}

		private static int IndexOf(ArraySlice<byte> data, byte[] value, int start)
		{
			for (int i = start; i <= data.Count - value.Length; i++)
			{
				int j = 0;
				while (j < value.Length && data[i + j] == value[j])
					j++;
				if (j == value.Length)
					return i;
			}
			return -1;
		}
	}
}
