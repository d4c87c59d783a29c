using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Threading.Tasks;
using HttpInternal;
using pririvia;

namespace Rebex.Net.Internal
{
	/// <summary>
	/// Reads one HTTP response from a connection: the status line and header fields, then the body
	/// framed the way RFC 7230 3.3.3 says, undoing the content codings the request accepts.
	/// </summary>
	internal class HttpResponseReader
	{
		private readonly jdsja reader;
		private readonly gyhal machine;
		private readonly string method;
		private readonly HttpResponseHeaders headers;
		private readonly Action<HttpResponseReader, bool> released;

		private HttpStatusCode statusCode;
		private string statusDescription;
		private Version version;
		private long contentLength;
		private bool chunked;
		private bool keepAlive;
		private HttpResponseStream body;
		private Stream responseStream;
		private bool closed;

		/// <param name="channel">The connection, both as a channel and as a socket-like control.</param>
		/// <param name="control">The same connection's synchronous side.</param>
		/// <param name="machine">The request the response belongs to: its timeout, cancellation and log.</param>
		/// <param name="method">The request method; a HEAD response has no body.</param>
		/// <param name="released">Called once when the response is closed, with whether the connection may carry another request.</param>
		public HttpResponseReader(ISocketChannel channel, gjvnh control, gyhal machine, string method, Action<HttpResponseReader, bool> released)
		{
			this.reader = new jdsja(channel, control, machine);
			this.machine = machine;
			this.method = method;
			this.released = released;
			this.headers = new HttpResponseHeaders();
			this.contentLength = -1;
		}

		public HttpResponseHeaders Headers
		{
			get { return this.headers; }
		}

		/// <summary>
		/// Gets the declared body length; -1 when the body is chunked, runs to the end of the connection or is decoded.
		/// </summary>
		public long ContentLength
		{
			get { return this.contentLength; }
		}

		public string ContentType
		{
			get { return this.headers["Content-Type"]; }
		}

		public Version Version
		{
			get { return this.version; }
		}

		public HttpStatusCode StatusCode
		{
			get { return this.statusCode; }
		}

		public string StatusDescription
		{
			get { return this.statusDescription; }
		}

		/// <summary>
		/// Gets whether the body ends only when the server closes the connection.
		/// </summary>
		public bool IsDelimitedByClose
		{
			get { return !this.chunked && this.contentLength < 0 && this.HasBody; }
		}

		private long BodyLength
		{
			get { return this.HasBody ? this.contentLength : 0; }
		}

		private bool HasBody
		{
			get
			{
				int code = (int)this.statusCode;
				return !string.Equals(this.method, "HEAD", StringComparison.OrdinalIgnoreCase) && code >= 200 && code != 204 && code != 304;
			}
		}

		/// <summary>
		/// Reads the status line and the header fields, skipping interim 1xx responses.
		/// </summary>
		public async Task ReadHeadersAsync()
		{
			do
			{
				this.headers.Clear();
				string statusLine = await this.ReadHeaderLineAsync().ConfigureAwait(false);
				this.ParseStatusLine(statusLine);

				string name = null;
				string value = null;
				while (true)
				{
					string line = await this.ReadHeaderLineAsync().ConfigureAwait(false);
					if (line.Length > 0 && (line[0] == ' ' || line[0] == '\t') && name != null)
					{
						// obsolete line folding continues the previous field
						value += " " + line.Trim();
						continue;
					}
					if (name != null)
					{
						this.headers.Add(name, value);
						name = null;
					}
					if (line.Length == 0)
					{
						break;
					}
					int colon = line.IndexOf(':');
					if (colon <= 0)
					{
						throw new HttpException(StringUtil.Format("Invalid response header '{0}'.", line), HttpExceptionStatus.ServerProtocolViolation);
					}
					name = line.Substring(0, colon).Trim();
					value = line.Substring(colon + 1).Trim();
				}
			}
			while ((int)this.statusCode < 200 && this.statusCode != HttpStatusCode.SwitchingProtocols);

			this.SetFraming();
		}

		private async Task<string> ReadHeaderLineAsync()
		{
			string line = await this.reader.ReadLineAsync().ConfigureAwait(false);
			// A line the server cut off by closing the connection counts as missing.
			if (line == null || this.reader.bezwq)
			{
				throw new HttpException("Connection was closed by the server before the response headers were received.", HttpExceptionStatus.ConnectionClosed);
			}
			return line;
		}

		private void ParseStatusLine(string line)
		{
			// HTTP-version SP status-code SP reason-phrase
			string[] parts = line.Split(new[] { ' ' }, 3);
			int code;
			if (parts.Length < 2 || !parts[0].StartsWith("HTTP/", StringComparison.Ordinal) || parts[1].Length != 3
				|| !int.TryParse(parts[1], NumberStyles.None, CultureInfo.InvariantCulture, out code))
			{
				throw new HttpException(StringUtil.Format("Invalid response status line '{0}'.", line), HttpExceptionStatus.ServerProtocolViolation);
			}
			Version parsed;
			if (!Version.TryParse(parts[0].Substring(5), out parsed))
			{
				throw new HttpException(StringUtil.Format("Invalid HTTP version in '{0}'.", line), HttpExceptionStatus.ServerProtocolViolation);
			}
			this.version = parsed;
			this.statusCode = (HttpStatusCode)code;
			this.statusDescription = parts.Length > 2 ? parts[2] : string.Empty;
			this.machine.zghxk.Log(LogLevel.Info, "HTTP", "Received response: {0}", line);
		}

		private void SetFraming()
		{
			string connection = this.headers["Connection"] ?? string.Empty;
			this.keepAlive = this.version >= HttpVersion.Version11
				? connection.IndexOf("close", StringComparison.OrdinalIgnoreCase) < 0
				: connection.IndexOf("keep-alive", StringComparison.OrdinalIgnoreCase) >= 0;

			if (!this.HasBody)
			{
				// A HEAD response declares the length its GET would have; no body follows.
				long declared;
				this.contentLength = long.TryParse(this.headers["Content-Length"], NumberStyles.None, CultureInfo.InvariantCulture, out declared) ? declared : 0;
				return;
			}

			string transferEncoding = this.headers["Transfer-Encoding"];
			if (transferEncoding != null)
			{
				string[] codings = transferEncoding.Split(',');
				if (!string.Equals(codings[codings.Length - 1].Trim(), "chunked", StringComparison.OrdinalIgnoreCase))
				{
					throw new HttpException(StringUtil.Format("Unsupported transfer encoding '{0}'.", transferEncoding), HttpExceptionStatus.ServerProtocolViolation);
				}
				this.chunked = true;
				return;
			}

			string length = this.headers["Content-Length"];
			if (length != null)
			{
				// Repeated fields with one value ("10, 10") are allowed; differing ones are not.
				string[] values = length.Split(',');
				long parsed = -1;
				foreach (string item in values)
				{
					long value;
					if (!long.TryParse(item.Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out value) || (parsed >= 0 && value != parsed))
					{
						throw new HttpException(StringUtil.Format("Invalid Content-Length '{0}'.", length), HttpExceptionStatus.ServerProtocolViolation);
					}
					parsed = value;
				}
				this.contentLength = parsed;
				return;
			}

			// The body runs to the end of the connection, which therefore cannot be reused.
			this.keepAlive = false;
		}

		/// <summary>
		/// Returns the body, decoded when its content coding is one the request accepts.
		/// </summary>
		public Stream GetResponseStream()
		{
			if (this.closed)
			{
				throw new ObjectDisposedException("HttpResponse");
			}
			if (this.responseStream == null)
			{
				this.body = new HttpResponseStream(this, this.reader, this.BodyLength, this.chunked);
				Stream stream = this.body;
				string coding = this.headers["Content-Encoding"];
				DecompressionMethods accepted = this.machine.ozotm;
				if (coding != null && this.HasBody)
				{
					coding = coding.Trim();
					if ((accepted & DecompressionMethods.GZip) != 0 && string.Equals(coding, "gzip", StringComparison.OrdinalIgnoreCase))
					{
						stream = new GZipStream(stream, CompressionMode.Decompress);
					}
					else if ((accepted & DecompressionMethods.Deflate) != 0 && string.Equals(coding, "deflate", StringComparison.OrdinalIgnoreCase))
					{
						stream = new ZLibStream(stream, CompressionMode.Decompress);
					}
					if (stream != this.body)
					{
						this.contentLength = -1;
					}
				}
				this.responseStream = stream;
			}
			return this.responseStream;
		}

		/// <summary>
		/// Reads the rest of the body so the connection can carry the next request.
		/// </summary>
		public async Task ReadAllAsync()
		{
			if (this.body == null)
			{
				this.body = new HttpResponseStream(this, this.reader, this.BodyLength, this.chunked);
			}
			byte[] buffer = new byte[HttpHelper.ReadBufferSize];
			while (await this.body.ReadAsync(buffer, 0, buffer.Length).ConfigureAwait(false) > 0)
			{
			}
		}

		/// <summary>
		/// Closes the response. A connection whose response was read whole and may be kept alive
		/// goes back to its owner; any other is closed.
		/// </summary>
		public void Close()
		{
			if (this.closed)
			{
				return;
			}
			this.closed = true;
			bool reusable = this.keepAlive && (this.BodyLength == 0 || (this.body != null && this.body.IsComplete));
			if (!reusable)
			{
				this.reader.Close();
			}
			if (this.released != null)
			{
				this.released(this, reusable);
			}
		}

		/// <summary>
		/// Takes the connection away from the reader, with the bytes read ahead of the caller.
		/// </summary>
		public ISocketChannel DetachChannel(out ArraySegment<byte> excessData)
		{
			this.closed = true;
			return this.reader.aldks(out excessData);
		}
	}
}
