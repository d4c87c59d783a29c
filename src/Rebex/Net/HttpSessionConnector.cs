/*
 * One HTTP/1.1 connection to one server, kept open between requests while the server allows it.
 * A subclass opens the connection (ConnectAsync) and translates its transport's exceptions; this
 * base writes each request, sends its body (with Content-Length when the length is known, chunked
 * otherwise), reads the answer through an HttpResponseReader and answers authentication
 * challenges (Basic, and Negotiate/NTLM where SSPI exists) as long as the body can be sent again.
 * A request on a kept-alive connection that the server has meanwhile closed is sent once more on
 * a new connection.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using HttpInternal;
using pririvia;
using Rebex.Net.Internal;
using Rebex.Security.Authentication;
using ConnectionChannel = pririvia.ClientToServerChannel;

namespace Rebex.Net
{
	internal abstract class HttpSessionConnector
	{
		private const int MaxAuthenticationRounds = 4;

		private readonly Uri serverUrl;
		private readonly Logger logWriter;
		private ISocketChannel channel;
		private gjvnh control;
		private HttpResponseReader responseReader;
		private bool channelReusable;
		private int timeout;

		private string lastChallenge;
		private string lastAuthorization;
		private string lastUserName;

		/// <summary>
		/// Authentication scheme of the challenge being answered ("Basic", "Negotiate", ...).
		/// </summary>
		protected string dkawo;

		/// <summary>
		/// Realm of the challenge being answered, or an empty string.
		/// </summary>
		protected string yslok;

		protected HttpSessionConnector(Uri serverUrl)
		{
			if (serverUrl == null)
			{
				throw new ArgumentNullException("serverUrl");
			}
			this.serverUrl = serverUrl;
			this.logWriter = new Logger(this.GetType());
			this.timeout = 60000;
		}

		/// <summary>
		/// Gets the host name of the server.
		/// </summary>
		public string Hostname
		{
			get { return this.serverUrl.DnsSafeHost; }
		}

		/// <summary>
		/// Gets the port of the server.
		/// </summary>
		public int Port
		{
			get { return this.serverUrl.Port; }
		}

		/// <summary>
		/// Gets whether the connection is secured with TLS (an https URL).
		/// </summary>
		public bool EnableSSL
		{
			get { return this.serverUrl.vjnit(); }
		}

		/// <summary>
		/// Gets or sets the timeout of connecting, sending and receiving in milliseconds.
		/// </summary>
		public int Timeout
		{
			get { return this.timeout; }
			set { this.timeout = value; }
		}

		/// <summary>
		/// Gets the logger of this connection; its Writer is the log writer of the requests.
		/// </summary>
		public Logger LogWriter
		{
			get { return this.logWriter; }
		}

		/// <summary>
		/// Gets or sets whether a TLS connection may end without close_notify; null lets each response decide.
		/// </summary>
		public bool? AllowSilentCloseOverride { get; set; }

		/// <summary>
		/// Gets the open connection, or null.
		/// </summary>
		public ConnectionChannel Channel
		{
			get { return this.channel as ConnectionChannel; }
		}

		/// <summary>
		/// Gets the WWW-Authenticate field answered by the last request, or null.
		/// </summary>
		public string LastChallenge
		{
			get { return this.lastChallenge; }
		}

		/// <summary>
		/// Gets the Authorization value the last request ended with, or null.
		/// </summary>
		public string LastAuthorization
		{
			get { return this.lastAuthorization; }
		}

		/// <summary>
		/// Gets the user name of <see cref="LastAuthorization"/>.
		/// </summary>
		public string LastUserName
		{
			get { return this.lastUserName; }
		}

		/// <summary>
		/// Gets or sets what is called when a response of this connection is closed, with whether the
		/// connection may carry another request.
		/// </summary>
		internal Action<HttpSessionConnector, bool> Released { get; set; }

		public void LogDebug(string area, string message)
		{
			this.logWriter.mqlaf(LogLevel.Debug, area, message);
		}

		/// <summary>
		/// Returns the reader of the last response.
		/// </summary>
		public HttpResponseReader GetResponseReader()
		{
			return this.responseReader;
		}

		/// <summary>
		/// Opens a new connection to the server.
		/// </summary>
		protected abstract Task<Tuple<ISocketChannel, gjvnh>> ConnectAsync();

		/// <summary>
		/// Called for each response with whether its body ends only with the connection.
		/// </summary>
		public virtual void AllowResponseWithoutContentLength(bool value)
		{
		}

		/// <summary>
		/// Gets whether a request that failed with the exception on a kept-alive connection may be sent again on a new one.
		/// </summary>
		public virtual bool IsContinuableSocketException(Exception exception)
		{
			HttpException http = exception as HttpException;
			if (http != null)
			{
				return http.Status == HttpExceptionStatus.ConnectionClosed || http.Status == HttpExceptionStatus.ReceiveFailure;
			}
			return exception is System.IO.IOException || exception is System.Net.Sockets.SocketException || exception is ObjectDisposedException;
		}

		/// <summary>
		/// Called before an SSPI exchange starts on this connection.
		/// </summary>
		protected virtual void OnAuthenticationSetup(SspiAuthentication authentication)
		{
		}

		/// <summary>
		/// Makes the exception reported when the connection could not be opened.
		/// </summary>
		protected virtual HttpException InternalCreateHttpExceptionFromSocketException(string message, HttpExceptionStatus status, Exception exception)
		{
			return new HttpException(message, status, exception);
		}

		/// <summary>
		/// Makes the exception reported for a failure while a request was sent or its response read; null leaves the failure as it is.
		/// </summary>
		protected virtual HttpException ConvertCommonExceptionToException(Exception exception)
		{
			HttpException http = exception as HttpException;
			if (http != null)
			{
				return http;
			}
			if (exception is TimeoutException)
			{
				return new HttpException("Operation timed out.", HttpExceptionStatus.Timeout, exception);
			}
			if (exception is OperationCanceledException)
			{
				return new HttpException("Operation was canceled.", HttpExceptionStatus.RequestCanceled, exception);
			}
			if (exception is System.Net.Sockets.SocketException || exception is System.IO.IOException || exception is ObjectDisposedException)
			{
				return new HttpException("Connection failed: " + exception.Message, HttpExceptionStatus.ConnectionClosed, exception);
			}
			return null;
		}

		/// <summary>
		/// Stores the credentials that were accepted for the challenge in dkawo and yslok.
		/// </summary>
		protected virtual void pmlzp(string userName, string password)
		{
		}

		/// <summary>
		/// Looks up stored credentials for the challenge in dkawo and yslok.
		/// </summary>
		protected virtual bool rphsp(out string userName, out string password)
		{
			userName = null;
			password = null;
			return false;
		}

		/// <summary>
		/// Sends a request and returns the reader of the final response, after the authentication
		/// challenges the credentials could answer.
		/// </summary>
		/// <param name="method">The request method.</param>
		/// <param name="uri">The request URI; its path and query form the request target.</param>
		/// <param name="headers">The request's own header fields.</param>
		/// <param name="body">The body, or null.</param>
		/// <param name="contentLength">The declared body length, or -1 to take it from the body or send chunks.</param>
		/// <param name="credentials">The credentials for authentication challenges, or null.</param>
		/// <param name="authorization">An Authorization value to send at once (pre-authentication), or null.</param>
		/// <param name="machine">The request: its timeout, cancellation, decompression and log.</param>
		public async Task<HttpResponseReader> SendAsync(string method, Uri uri, WebHeaderCollection headers, bvoun body, long contentLength, ICredentials credentials, string authorization, gyhal machine)
		{
			this.lastChallenge = null;
			this.lastAuthorization = authorization;
			this.lastUserName = null;
			bool replayable = body == null || body.IsCarrier;
			SspiAuthentication sspi = null;
			NetworkCredential used = null;
			try
			{
				for (int round = 0; ; round++)
				{
					HttpResponseReader reader = await this.ExchangeAsync(method, uri, headers, body, contentLength, authorization, replayable, machine).ConfigureAwait(false);
					if (reader.StatusCode != HttpStatusCode.Unauthorized)
					{
						if (used != null && (int)reader.StatusCode < 400)
						{
							this.pmlzp(used.UserName, used.Password);
						}
						return reader;
					}

					string challenge;
					string next = this.AnswerChallenge(reader, uri, credentials, round, ref sspi, ref used, out challenge);
					if (next == null || round >= MaxAuthenticationRounds || !replayable)
					{
						this.lastAuthorization = null;
						return reader;
					}

					// The answer goes on the same connection (connection-based schemes need that),
					// so the 401 body is read first.
					await reader.ReadAllAsync().ConfigureAwait(false);
					reader.Close();
					this.lastChallenge = challenge;
					this.lastAuthorization = next;
					this.lastUserName = used == null ? null : used.UserName;
					authorization = next;
				}
			}
			catch (Exception ex)
			{
				this.CloseChannel();
				HttpException converted = this.ConvertCommonExceptionToException(ex);
				if (converted == null || converted == ex)
				{
					throw;
				}
				throw converted;
			}
			finally
			{
				if (sspi != null)
				{
					sspi.Dispose();
				}
			}
		}

		/// <summary>
		/// Picks the challenge to answer and returns the Authorization value, or null when none can be answered.
		/// </summary>
		private string AnswerChallenge(HttpResponseReader reader, Uri uri, ICredentials credentials, int round, ref SspiAuthentication sspi, ref NetworkCredential used, out string answered)
		{
			answered = null;
			List<string> challenges = reader.Headers.GetValues("WWW-Authenticate");

			// A connection-based exchange already running continues with the server's next token.
			if (sspi != null)
			{
				foreach (string challenge in challenges)
				{
					string token = GetToken(challenge, this.dkawo);
					if (token != null)
					{
						bool complete;
						byte[] output = sspi.GetNextMessage(Convert.FromBase64String(token), out complete);
						answered = challenge;
						return output == null ? null : this.dkawo + " " + Convert.ToBase64String(output);
					}
				}
				return null;
			}
			if (round > 0 && used != null)
			{
				// The credentials were refused.
				return null;
			}

			foreach (string scheme in SspiAuthentication.IsSupported ? new[] { "Negotiate", "NTLM", "Basic" } : new[] { "Basic" })
			{
				foreach (string challenge in challenges)
				{
					if (GetToken(challenge, scheme) == null)
					{
						continue;
					}
					this.dkawo = scheme;
					this.yslok = GetParameter(challenge, "realm") ?? string.Empty;
					NetworkCredential credential = credentials == null ? null : credentials.GetCredential(uri, scheme);
					if (credential == null)
					{
						string userName, password;
						if (this.rphsp(out userName, out password))
						{
							credential = new NetworkCredential(userName, password);
						}
					}

					if (scheme == "Basic")
					{
						if (credential == null || string.IsNullOrEmpty(credential.UserName))
						{
							continue;
						}
						used = credential;
						answered = challenge;
						string user = string.IsNullOrEmpty(credential.Domain) ? credential.UserName : credential.Domain + "\\" + credential.UserName;
						return "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + credential.Password));
					}

					sspi = new SspiAuthentication(scheme, credential, "HTTP/" + this.Hostname);
					this.OnAuthenticationSetup(sspi);
					bool complete;
					byte[] first = sspi.GetNextMessage(null, out complete);
					answered = challenge;
					return scheme + " " + Convert.ToBase64String(first);
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the text after the scheme name when the challenge is of that scheme (an empty string
		/// when there is none), or null for another scheme.
		/// </summary>
		private static string GetToken(string challenge, string scheme)
		{
			string trimmed = challenge.Trim();
			if (!trimmed.StartsWith(scheme, StringComparison.OrdinalIgnoreCase))
			{
				return null;
			}
			if (trimmed.Length == scheme.Length)
			{
				return string.Empty;
			}
			return trimmed[scheme.Length] == ' ' ? trimmed.Substring(scheme.Length + 1).Trim() : null;
		}

		private static string GetParameter(string challenge, string name)
		{
			int start = challenge.IndexOf(name + "=", StringComparison.OrdinalIgnoreCase);
			if (start < 0)
			{
				return null;
			}
			start += name.Length + 1;
			if (start < challenge.Length && challenge[start] == '"')
			{
				int end = challenge.IndexOf('"', start + 1);
				return end < 0 ? challenge.Substring(start + 1) : challenge.Substring(start + 1, end - start - 1);
			}
			int comma = challenge.IndexOf(',', start);
			return (comma < 0 ? challenge.Substring(start) : challenge.Substring(start, comma - start)).Trim();
		}

		/// <summary>
		/// Sends the request on the kept-alive connection or a new one and reads the response header.
		/// </summary>
		private async Task<HttpResponseReader> ExchangeAsync(string method, Uri uri, WebHeaderCollection headers, bvoun body, long contentLength, string authorization, bool replayable, gyhal machine)
		{
			while (true)
			{
				bool reused = await this.EnsureConnectedAsync().ConfigureAwait(false);
				try
				{
					await this.WriteRequestAsync(method, uri, headers, body, contentLength, authorization, machine).ConfigureAwait(false);
					HttpResponseReader reader = new HttpResponseReader(this.channel, this.control, machine, method, this.OnResponseClosed);
					this.responseReader = reader;
					this.channelReusable = false;
					await reader.ReadHeadersAsync().ConfigureAwait(false);
					this.AllowResponseWithoutContentLength(reader.IsDelimitedByClose);
					return reader;
				}
				catch (Exception ex)
				{
					this.CloseChannel();
					if (!reused || !replayable || !this.IsContinuableSocketException(ex))
					{
						throw;
					}
					this.LogDebug("HTTP", "Kept-alive connection was closed by the server; connecting again.");
				}
			}
		}

		/// <summary>
		/// Opens a connection unless a kept-alive one is ready; returns whether one was reused.
		/// </summary>
		private async Task<bool> EnsureConnectedAsync()
		{
			if (this.channel != null && this.channelReusable)
			{
				this.channelReusable = false;
				return true;
			}
			this.CloseChannel();

			this.logWriter.Log(LogLevel.Info, "HTTP", "Connecting to {0}:{1}.", this.Hostname, this.Port);
			Tuple<ISocketChannel, gjvnh> connection;
			try
			{
				connection = await this.ConnectAsync().ConfigureAwait(false);
			}
			catch (HttpException)
			{
				throw;
			}
			catch (Exception ex)
			{
				HttpExceptionStatus status = ConnectStatus(ex);
				throw this.InternalCreateHttpExceptionFromSocketException(ex.Message, status, ex);
			}
			this.channel = connection.Item1;
			this.control = connection.Item2;
			return false;
		}

		private static HttpExceptionStatus ConnectStatus(Exception exception)
		{
			if (exception is TimeoutException)
			{
				return HttpExceptionStatus.ConnectionTimeout;
			}
			return exception is System.Net.Sockets.SocketException ? HttpExceptionStatus.CannotConnect : HttpExceptionStatus.ConnectFailure;
		}

		private void OnResponseClosed(HttpResponseReader reader, bool reusable)
		{
			if (reader != this.responseReader)
			{
				return;
			}
			this.channelReusable = reusable;
			if (!reusable)
			{
				this.channel = null;
				this.control = null;
			}
			Action<HttpSessionConnector, bool> released = this.Released;
			if (released != null)
			{
				released(this, reusable);
			}
		}

		/// <summary>
		/// Closes the connection.
		/// </summary>
		public void CloseChannel()
		{
			gjvnh closed = this.control;
			this.channel = null;
			this.control = null;
			this.channelReusable = false;
			if (closed != null)
			{
				closed.Close();
			}
		}

		private async Task WriteRequestAsync(string method, Uri uri, WebHeaderCollection headers, bvoun body, long contentLength, string authorization, gyhal machine)
		{
			bool hasBody = body != null && !body.IsNull;
			if (hasBody && contentLength < 0 && body.IsCarrier)
			{
				contentLength = body.Length;
			}

			StringBuilder head = new StringBuilder();
			head.Append(method).Append(' ').Append(uri.PathAndQuery).Append(" HTTP/1.1\r\n");
			if (headers["Host"] == null)
			{
				head.Append("Host: ").Append(uri.IsDefaultPort ? uri.Host : uri.Host + ":" + uri.Port.ToString(CultureInfo.InvariantCulture)).Append("\r\n");
			}
			foreach (string name in headers.AllKeys)
			{
				if (string.Equals(name, "Content-Length", StringComparison.OrdinalIgnoreCase) || string.Equals(name, "Transfer-Encoding", StringComparison.OrdinalIgnoreCase))
				{
					continue;
				}
				foreach (string value in headers.GetValues(name))
				{
					head.Append(name).Append(": ").Append(value).Append("\r\n");
				}
			}
			if (authorization != null)
			{
				head.Append("Authorization: ").Append(authorization).Append("\r\n");
			}
			bool chunked = false;
			if (hasBody && contentLength < 0)
			{
				chunked = true;
				head.Append("Transfer-Encoding: chunked\r\n");
			}
			else if (hasBody || contentLength > 0 || method == "POST" || method == "PUT")
			{
				head.Append("Content-Length: ").Append(Math.Max(contentLength, 0).ToString(CultureInfo.InvariantCulture)).Append("\r\n");
			}
			head.Append("\r\n");

			string text = head.ToString();
			this.logWriter.mqlaf(LogLevel.Debug, "HTTP", "Sending request: " + text.Substring(0, text.IndexOf('\r')));
			CancellationToken cancellation = machine.wbszu == null ? CancellationToken.None : machine.wbszu.Token;
			await this.SendAsync(Encoding.Latin1.GetBytes(text), cancellation).ConfigureAwait(false);

			if (hasBody)
			{
				long sent = 0;
				await body.ToVector().CopyToAsync(async (segment, state) =>
				{
					machine.qzglk();
					if (segment.Count == 0)
					{
						return;
					}
					if (chunked)
					{
						await this.SendAsync(Encoding.ASCII.GetBytes(segment.Count.ToString("x", CultureInfo.InvariantCulture) + "\r\n"), cancellation).ConfigureAwait(false);
					}
					await this.SendAsync(segment, cancellation).ConfigureAwait(false);
					if (chunked)
					{
						await this.SendAsync(CrLf, cancellation).ConfigureAwait(false);
					}
					sent += segment.Count;
				}, null).ConfigureAwait(false);
				if (chunked)
				{
					await this.SendAsync(LastChunk, cancellation).ConfigureAwait(false);
				}
				this.logWriter.Log(LogLevel.Debug, "HTTP", "Sent {0} bytes of request body.", sent);
			}
		}

		private static readonly byte[] CrLf = new byte[] { 13, 10 };
		private static readonly byte[] LastChunk = Encoding.ASCII.GetBytes("0\r\n\r\n");

		private Task SendAsync(ArraySegment<byte> data, CancellationToken cancellation)
		{
			return this.channel.SendAllAsync((ArraySlice<byte>)data, TimeSpan.FromMilliseconds(this.timeout), cancellation);
		}

		private Task SendAsync(byte[] data, CancellationToken cancellation)
		{
			return this.SendAsync(new ArraySegment<byte>(data), cancellation);
		}
	}
}
