/*
 * One HTTP request made by an HttpRequestCreator. The body is buffered (lgarw) and sent with the
 * request, or, with AllowWriteStreamBuffering off, streamed (lfkjv) as it is written while the
 * request is already on its way. The response is read on a connection the creator keeps per
 * server; redirects are followed up to MaximumAutomaticRedirections, cookies go to and come from
 * the CookieContainer, and Basic credentials that worked are sent at once next time when
 * PreAuthenticate is set. Error statuses (4xx, 5xx) and transport failures surface as
 * WebException, its inner exception an HttpException.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using HttpInternal;
using HttpLib;
using pririvia;
using Rebex.Net.Internal;

namespace Rebex.Net
{
	/// <summary>
	/// An HTTP request to an http or https URI; create it with <see cref="HttpRequestCreator"/>.
	/// </summary>
	public class HttpRequest : WebRequest, gyhal
	{
		private const int DefaultTimeout = 100000;

		private readonly HttpRequestCreator creator;
		private readonly Uri requestUri;
		private readonly Logger logger;
		private readonly CancellationTokenSource cancellation;
		private WebHeaderCollection headers;
		private Uri address;
		private string method;
		private long contentLength;
		private ICredentials credentials;
		private bool preAuthenticate;
		private int timeout;
		private bool allowAutoRedirect;
		private int maximumAutomaticRedirections;
		private CookieContainer cookieContainer;
		private DecompressionMethods automaticDecompression;
		private bool allowWriteStreamBuffering;
		private bool keepAlive;
		private bool aborted;
		private int responseRequested;

		private Stream requestStream;
		private HttpSessionConnector directConnector;
		private Task<HttpResponseReader> directSend;

		internal HttpRequest(HttpRequestCreator creator, Uri uri)
		{
			this.creator = creator;
			this.requestUri = uri;
			this.address = uri;
			this.logger = new Logger(typeof(HttpRequest));
			this.logger.Writer = creator.LogWriter;
			this.cancellation = new CancellationTokenSource();
			this.headers = new WebHeaderCollection();
			this.method = "GET";
			this.contentLength = -1;
			this.timeout = DefaultTimeout;
			this.allowAutoRedirect = true;
			this.maximumAutomaticRedirections = 50;
			this.allowWriteStreamBuffering = true;
			this.keepAlive = true;
		}

		/// <summary>
		/// Gets or sets the request method.
		/// </summary>
		public override string Method
		{
			get
			{
				return this.method;
			}
			set
			{
				if (string.IsNullOrEmpty(value) || value.IndexOfAny(new[] { ' ', '\t', '\r', '\n', '(', ')', ',', '/', ':', ';', '"' }) >= 0)
				{
					throw new ArgumentException("Invalid method.", "value");
				}
				this.method = value;
			}
		}

		/// <summary>
		/// Gets the URI the request was created for.
		/// </summary>
		public override Uri RequestUri
		{
			get { return this.requestUri; }
		}

		/// <summary>
		/// Gets the URI that answered, after redirects.
		/// </summary>
		public Uri Address
		{
			get { return this.address; }
		}

		/// <summary>
		/// Gets or sets the header fields sent with the request.
		/// </summary>
		public override WebHeaderCollection Headers
		{
			get
			{
				return this.headers;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				this.headers = value;
			}
		}

		/// <summary>
		/// Gets or sets the length of the body; -1 leaves it to the body written (or sends it in chunks when not buffered).
		/// </summary>
		public override long ContentLength
		{
			get
			{
				return this.contentLength;
			}
			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("value");
				}
				this.contentLength = value;
			}
		}

		/// <summary>
		/// Gets or sets the Content-Type header field.
		/// </summary>
		public override string ContentType
		{
			get { return this.headers["Content-Type"]; }
			set { this.headers["Content-Type"] = value; }
		}

		/// <summary>
		/// Gets or sets the credentials that answer authentication challenges.
		/// </summary>
		public override ICredentials Credentials
		{
			get { return this.credentials; }
			set { this.credentials = value; }
		}

		/// <summary>
		/// Gets or sets whether Basic credentials that worked before for the same directory are sent without waiting for a challenge.
		/// </summary>
		public override bool PreAuthenticate
		{
			get { return this.preAuthenticate; }
			set { this.preAuthenticate = value; }
		}

		/// <summary>
		/// Gets or sets the timeout of connecting, sending and each receive in milliseconds.
		/// </summary>
		public override int Timeout
		{
			get
			{
				return this.timeout;
			}
			set
			{
				if (value < 0 && value != System.Threading.Timeout.Infinite)
				{
					throw new ArgumentOutOfRangeException("value");
				}
				this.timeout = value;
			}
		}

		/// <summary>
		/// Gets or sets whether redirect responses (301, 302, 303, 307, 308) are followed.
		/// </summary>
		public bool AllowAutoRedirect
		{
			get { return this.allowAutoRedirect; }
			set { this.allowAutoRedirect = value; }
		}

		/// <summary>
		/// Gets or sets how many redirects are followed before the request fails.
		/// </summary>
		public int MaximumAutomaticRedirections
		{
			get
			{
				return this.maximumAutomaticRedirections;
			}
			set
			{
				if (value <= 0)
				{
					throw new ArgumentOutOfRangeException("value");
				}
				this.maximumAutomaticRedirections = value;
			}
		}

		/// <summary>
		/// Gets or sets the cookies sent with the request and updated from the response; null sends and keeps none.
		/// </summary>
		public CookieContainer CookieContainer
		{
			get { return this.cookieContainer; }
			set { this.cookieContainer = value; }
		}

		/// <summary>
		/// Gets or sets the content codings that are asked for and decoded.
		/// </summary>
		public DecompressionMethods AutomaticDecompression
		{
			get { return this.automaticDecompression; }
			set { this.automaticDecompression = value; }
		}

		/// <summary>
		/// Gets or sets whether the body is collected before it is sent; off, it is sent as it is written.
		/// </summary>
		public bool AllowWriteStreamBuffering
		{
			get { return this.allowWriteStreamBuffering; }
			set { this.allowWriteStreamBuffering = value; }
		}

		/// <summary>
		/// Gets or sets whether the connection is kept open for later requests.
		/// </summary>
		public bool KeepAlive
		{
			get { return this.keepAlive; }
			set { this.keepAlive = value; }
		}

		int gyhal.gqfus
		{
			get { return this.timeout; }
			set { this.Timeout = value; }
		}

		CancellationTokenSource gyhal.wbszu
		{
			get { return this.cancellation; }
		}

		string gyhal.btmaq
		{
			get { return this.Method; }
			set { this.Method = value; }
		}

		DecompressionMethods gyhal.ozotm
		{
			get { return this.automaticDecompression; }
			set { this.automaticDecompression = value; }
		}

		Logger gyhal.zghxk
		{
			get { return this.logger; }
		}

		void gyhal.fkydn(bool keepConnection)
		{
			this.keepAlive = keepConnection;
		}

		void gyhal.pljeb(string message, Exception error)
		{
			this.logger.fwcon(LogLevel.Error, "HTTP", message, error);
		}

		/// <summary>
		/// Throws when the request has been aborted.
		/// </summary>
		void gyhal.qzglk()
		{
			if (this.aborted)
			{
				throw new HttpException("The request was aborted.", HttpExceptionStatus.RequestCanceled);
			}
		}

		/// <summary>
		/// Cancels the request; a pending or later operation fails with <see cref="WebExceptionStatus.RequestCanceled"/>.
		/// </summary>
		public override void Abort()
		{
			this.aborted = true;
			this.cancellation.Cancel();
		}

		/// <summary>
		/// Returns the stream to write the body to.
		/// </summary>
		public override Stream GetRequestStream()
		{
			return this.GetRequestStreamAsync().GetAwaiter().GetResult();
		}

		/// <summary>
		/// Begins getting the stream to write the body to.
		/// </summary>
		public override IAsyncResult BeginGetRequestStream(AsyncCallback callback, object state)
		{
			return AsyncTask.ToAsyncResult(callback, state, this.GetRequestStreamAsync());
		}

		/// <summary>
		/// Ends getting the stream to write the body to.
		/// </summary>
		public override Stream EndGetRequestStream(IAsyncResult asyncResult)
		{
			return AsyncTask.ExtractResult<Stream>(asyncResult);
		}

		/// <summary>
		/// Returns the stream to write the body to; without buffering the request starts at once.
		/// </summary>
		public override async Task<Stream> GetRequestStreamAsync()
		{
			if (string.Equals(this.method, "GET", StringComparison.OrdinalIgnoreCase) || string.Equals(this.method, "HEAD", StringComparison.OrdinalIgnoreCase))
			{
				throw new ProtocolViolationException("Cannot send a content-body with this verb-type.");
			}
			if (this.requestStream != null)
			{
				return this.requestStream;
			}
			if (this.responseRequested != 0)
			{
				throw new InvalidOperationException("The response has already been requested.");
			}
			if (this.allowWriteStreamBuffering)
			{
				int size = this.contentLength > 0 && this.contentLength < int.MaxValue ? (int)this.contentLength : -1;
				this.requestStream = new lgarw(size, this.cancellation.Token);
				return this.requestStream;
			}

			lfkjv direct = new lfkjv(this.contentLength, this.cancellation.Token);
			this.requestStream = direct;
			this.directConnector = this.GetConnector(this.requestUri);
			this.directSend = this.SendAsync(this.directConnector, this.method, this.requestUri, direct, this.contentLength);
			if (await Task.WhenAny(direct.rogfu, this.directSend).ConfigureAwait(false) == this.directSend)
			{
				// The request failed before the body could be written.
				await this.ConvertErrors(this.directSend).ConfigureAwait(false);
			}
			return direct;
		}

		/// <summary>
		/// Sends the request and returns the response.
		/// </summary>
		public override WebResponse GetResponse()
		{
			return this.GetResponseAsync().GetAwaiter().GetResult();
		}

		/// <summary>
		/// Begins sending the request and reading the response.
		/// </summary>
		public override IAsyncResult BeginGetResponse(AsyncCallback callback, object state)
		{
			return AsyncTask.ToAsyncResult(callback, state, this.GetResponseAsync());
		}

		/// <summary>
		/// Ends sending the request and returns the response.
		/// </summary>
		public override WebResponse EndGetResponse(IAsyncResult asyncResult)
		{
			return AsyncTask.ExtractResult<WebResponse>(asyncResult);
		}

		/// <summary>
		/// Sends the request and returns the response.
		/// </summary>
		public override Task<WebResponse> GetResponseAsync()
		{
			if (Interlocked.Exchange(ref this.responseRequested, 1) != 0)
			{
				throw new InvalidOperationException("The response has already been requested.");
			}
			return this.GetResponseCoreAsync();
		}

		private async Task<WebResponse> GetResponseCoreAsync()
		{
			Uri uri = this.requestUri;
			string currentMethod = this.method;
			bvoun body = null;
			long length = -1;
			HttpResponseReader reader = null;
			HttpSessionConnector connector = this.directConnector;
			int redirects = 0;

			if (this.directSend != null)
			{
				reader = await this.ConvertErrors(this.directSend).ConfigureAwait(false);
				body = (lfkjv)this.requestStream;
			}
			else if (this.requestStream != null)
			{
				body = ((lgarw)this.requestStream).tqxtj();
			}
			else if (this.contentLength > 0)
			{
				throw new ProtocolViolationException("ContentLength is set but no request body was written.");
			}

			while (true)
			{
				if (reader == null)
				{
					connector = this.GetConnector(uri);
					reader = await this.ConvertErrors(this.SendAsync(connector, currentMethod, uri, body, length)).ConfigureAwait(false);
				}
				var secured = connector as HttpSessionHttpConnector;
				HttpResponse response = new HttpResponse(reader, this.logger, currentMethod, uri, secured == null ? null : secured.TlsCipher, this.cookieContainer);
				int code = (int)reader.StatusCode;
				string location = response.Headers["Location"];

				if (this.allowAutoRedirect && location != null && (code == 301 || code == 302 || code == 303 || code == 307 || code == 308))
				{
					if (++redirects > this.maximumAutomaticRedirections)
					{
						throw new HttpException("Too many automatic redirections were attempted.", HttpExceptionStatus.ProtocolError).WithResponse(response);
					}
					Uri next;
					if (!Uri.TryCreate(uri, location, out next) || (next.Scheme != Uri.UriSchemeHttp && next.Scheme != Uri.UriSchemeHttps))
					{
						throw new HttpException(StringUtil.Format("Invalid redirect location '{0}'.", location), HttpExceptionStatus.ProtocolError).WithResponse(response);
					}

					// 307 and 308 repeat the request as it was; 303, and 301 or 302 after a POST, continue with GET.
					bool sameMethod = code == 307 || code == 308 || (code != 303 && !string.Equals(currentMethod, "POST", StringComparison.OrdinalIgnoreCase));
					if (sameMethod && body != null && !body.IsCarrier)
					{
						// A body that was streamed cannot be sent again.
						this.address = uri;
						return response;
					}
					await this.ConvertErrors(response.ReadAllAsync()).ConfigureAwait(false);
					response.CloseReader();
					if (!sameMethod)
					{
						currentMethod = string.Equals(currentMethod, "HEAD", StringComparison.OrdinalIgnoreCase) ? "HEAD" : "GET";
						body = null;
					}
					this.logger.Log(LogLevel.Info, "HTTP", "Redirected ({0}) to {1}.", code, next);
					uri = next;
					reader = null;
					continue;
				}

				this.address = uri;
				if (code >= 400)
				{
					throw new HttpException(StringUtil.Format("The remote server returned an error: ({0}) {1}.", code, reader.StatusDescription), HttpExceptionStatus.ProtocolError).WithResponse(response);
				}
				return response;
			}
		}

		private HttpSessionConnector GetConnector(Uri uri)
		{
			return this.creator.GetConnector(uri, this.credentials as NetworkCredential);
		}

		/// <summary>
		/// Reports an HttpException from the task as the WebException callers of a WebRequest expect.
		/// </summary>
		private async Task<T> ConvertErrors<T>(Task<T> task)
		{
			try
			{
				return await task.ConfigureAwait(false);
			}
			catch (HttpException ex)
			{
				throw ex.WithResponse(null);
			}
		}

		private async Task ConvertErrors(Task task)
		{
			try
			{
				await task.ConfigureAwait(false);
			}
			catch (HttpException ex)
			{
				throw ex.WithResponse(null);
			}
		}

		/// <summary>
		/// Sends one request of the exchange (the first, or one after a redirect) on the connector.
		/// </summary>
		private async Task<HttpResponseReader> SendAsync(HttpSessionConnector connector, string currentMethod, Uri uri, bvoun body, long length)
		{
			connector.Timeout = this.timeout;

			WebHeaderCollection sent = new WebHeaderCollection();
			foreach (string name in this.headers.AllKeys)
			{
				foreach (string value in this.headers.GetValues(name))
				{
					sent.Add(name, value);
				}
			}
			if (this.automaticDecompression != DecompressionMethods.None && sent["Accept-Encoding"] == null)
			{
				sent["Accept-Encoding"] = this.automaticDecompression.ToEncodingList();
			}
			if (this.cookieContainer != null)
			{
				string cookies = dtvwg.hhynb(this.cookieContainer.GetCookies(uri));
				if (cookies.Length > 0)
				{
					sent["Cookie"] = cookies;
				}
			}
			if (!this.keepAlive)
			{
				sent["Connection"] = "close";
			}

			ICredentials used = this.credentials;
			if (used == null && uri.UserInfo.Length > 0)
			{
				// Credentials written in the URI (user:password@host).
				string[] parts = uri.UserInfo.Split(new[] { ':' }, 2);
				used = new NetworkCredential(Uri.UnescapeDataString(parts[0]), parts.Length > 1 ? Uri.UnescapeDataString(parts[1]) : string.Empty);
			}

			NetworkCredential basic = used == null ? null : used.GetCredential(uri, "Basic");
			string host = uri.DnsSafeHost;
			string authorization = null;
			if (this.preAuthenticate && basic != null)
			{
				string challenge = this.creator.GetChallenge(host, uri.Port);
				string scheme;
				if (challenge != null && this.creator.SessionCache.TryGetAuthentication(basic.UserName, challenge, host, uri.Port, uri.AbsolutePath, out scheme, out authorization))
				{
					this.logger.Log(LogLevel.Debug, "HTTP", "Pre-authenticating with {0}.", scheme);
				}
			}

			HttpResponseReader reader = await connector.SendAsync(currentMethod, uri, sent, body, length, used, authorization, this).ConfigureAwait(false);

			string answered = connector.LastChallenge;
			string accepted = connector.LastAuthorization;
			if (answered != null && accepted != null && accepted.StartsWith("Basic ", StringComparison.Ordinal) && (int)reader.StatusCode < 400)
			{
				this.creator.SetChallenge(host, uri.Port, answered);
				this.creator.SessionCache.AddAuthentication(connector.LastUserName, answered, host, uri.Port, uri.AbsolutePath, "Basic", accepted);
			}
			return reader;
		}
	}
}
