/*
 * Wraps one parsed HTTP reply and exposes it as a WebResponse. The reader supplies status, length,
 * content type, protocol version and the body stream. Each header the reader parses is passed to a
 * handler registered in the constructor. That handler copies the header into the Headers
 * collection and turns Set-Cookie and Set-Cookie2 values into cookies for both the response and
 * the shared CookieContainer. Character set and last-modified date are worked out from those
 * collected headers on first read and then cached.
 */
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Rebex.Net.Internal;
using CoreLogger = pririvia.Logger;

namespace Rebex.Net
{
	/// <summary>
	/// Provides the HTTP message response for the HTTP requests.
	/// </summary>
	public class HttpResponse : WebResponse
	{
		/// <summary>
		/// Source of every value that is not computed here; its header events fill headers and
		/// cookies through ProcessHttpHeader.
		/// </summary>
		private readonly HttpResponseReader reader;

		private readonly CoreLogger logger;
		/// <summary>
		/// Address the reply came from; it is returned as ResponseUri, checked against cookie port
		/// lists and used to fill in missing cookie domain and path.
		/// </summary>
		private readonly Uri socketUri;
		private readonly WebHeaderCollection headers;
		private readonly CookieCollection cookies;
		private readonly CookieContainer cookieContainer;
		private readonly TlsCipher tlsCipher;
		/// <summary>
		/// Captured when the response object is built; LastModified returns it when the reply has
		/// no Last-Modified header.
		/// </summary>
		private readonly DateTime requestStart;

		/// <summary>
		/// Null until LastModified is first read; it stays null if that read throws, so an invalid
		/// header throws again on every read.
		/// </summary>
		private DateTime? lastModified;
		private string characterSet;
		private string method;

		internal HttpResponse(HttpResponseReader reader, CoreLogger logger, string method, Uri socketUri, TlsCipher tlsCipher, CookieContainer cookieContainer)
		{
			this.reader = reader;
			this.logger = logger;
			this.socketUri = socketUri;
			this.tlsCipher = tlsCipher;
			this.requestStart = DateTime.Now;
			this.Method = method;
			this.headers = new WebHeaderCollection();
			this.cookies = new CookieCollection();
			this.cookieContainer = cookieContainer;
			// Runs last, after the headers and cookies collections exist, because the handler
			// writes into both as soon as the reader reports a header.
			BindReader(reader);
		}

		private void BindReader(HttpResponseReader reader)
		{
			reader.Headers.RegisterHandler(ProcessHttpHeader, this);
		}

		/// <summary>
		/// One static delegate serves every response; the owning instance arrives through the state
		/// argument that BindReader registers, so nothing is captured per response.
		/// </summary>
		private static readonly Action<string, string, object> ProcessHttpHeader = delegate (string name, string value, object state)
		{
			var response = state as HttpResponse;

			// add header to collection
			try
			{
				// A header the collection rejects is only logged; cookie handling below still runs
				// for it.
				response.headers.Add(name, value);
			}
			catch (ArgumentException)
			{
				// whe Add fails (e.g. the header name or value is invalid), we just lose that header,
				// but other headers should be ok... so ignore this exception and continue
				response.logger.Log(LogLevel.Debug, "HTTP", "Unable to process HTTP header '{0}': {1}", name, value);
			}

			var isSetCookie = string.Equals(name, "Set-Cookie", StringComparison.OrdinalIgnoreCase);
			// Set-Cookie2 is tested only when the name is not Set-Cookie; the flag is passed on
			// when choosing the default cookie path.
			var isSetCookie2 = !isSetCookie && string.Equals(name, "Set-Cookie2", StringComparison.OrdinalIgnoreCase);

			// add cookies to response cookie collection and to the CookieContainer
			if (isSetCookie || isSetCookie2)
			{
				bool isGarbage;
				var allParsedCookies = pririvia.dtvwg.oxmtk(value, out isGarbage);

				// Nothing was parsed, so nothing reaches the container or the Cookies collection;
				// the log says whether the text was unparseable or just empty.
				if (allParsedCookies == null || allParsedCookies.Count == 0)
				{
					if (isGarbage)
						response.logger.Log(LogLevel.Debug, "HTTP", "Unable to parse cookie: {0}", value);
					else
						response.logger.Log(LogLevel.Debug, "HTTP", "Received empty cookie.");
					return;
				}
				// A partly unparseable header still keeps every cookie that did parse.
				if (isGarbage)
				{
					response.logger.Log(LogLevel.Debug, "HTTP", "Unable to parse part of the cookie: {0}", value);
				}

				foreach (var cookieX in allParsedCookies)
				{
					var cookie = cookieX.NetCookie;
					var validPorts = cookieX.Ports;
					try
					{
						response.logger.Log(LogLevel.Debug, "HTTP", "Received cookie: {0}", cookie);

						// If no Domain or Path attribute is given, the domain or path (respectively) of the host that responded with the Set-Cookie header.
						var cookieDomainNotSet = string.IsNullOrEmpty(cookie.Domain);
						var cookiePathNotSet = string.IsNullOrEmpty(cookie.Path);

						if (response.cookieContainer != null)
						{
							// The port list is checked only when a container exists. For example,
							// Ports {80, 8080} with a reply on port 443 skips the cookie, and the
							// continue also keeps it out of the response's Cookies collection.
							if (validPorts != null && Array.IndexOf(validPorts, response.socketUri.Port) < 0)
							{
								response.logger.Log(LogLevel.Debug, "HTTP", "Skipping cookie '{0}' (not for port {1}).", cookie.Name, response.socketUri.Port);
								continue;
							}
							// The container receives the cookie before the default domain and path
							// below are written into it.
							response.cookieContainer.Add(response.socketUri, cookie);
						}

						// Domain and path defaults are filled in only for the copy kept in the
						// response's Cookies collection, after the container has taken it.
						if (cookieDomainNotSet)
						{
							// The default value of the "domain" attribute is the "effective host name"
							cookie.Domain = HttpUriHelper.GetEffectiveHostName(response.socketUri);
						}
						if (cookiePathNotSet)
						{
							// The default value of the path attribute is the path up to, but not including, the right-most / of the URI path
							cookie.Path = pririvia.dtvwg.tayfe(response.socketUri, isSetCookie2, cookie.Version);
						}

						// Finally, we add (see 3.2 - Server actions, http://tools.ietf.org/html/rfc2965) the cookie to response
						response.cookies.Add(cookie);
					}
					catch (CookieException)
					{
						// if a cookie cannot be processed, continue with other cookies (do not break connection)
						response.logger.Log(LogLevel.Debug, "HTTP", "Unable to process cookie: {0}", value);
					}
				}
			}
		};

		/// <summary>
		/// Gets the length of the content returned by the request.
		/// </summary>
		public override long ContentLength
		{
			get { return reader.ContentLength; }
		}

		/// <summary>
		/// Gets the content type of the response.
		/// </summary>
		public override string ContentType
		{
			get { return reader.ContentType; }
		}

		/// <summary>
		/// Gets the collection of header name/value pairs associated with the response.
		/// </summary>
		public override WebHeaderCollection Headers
		{
			get { return headers; }
		}

		/// <summary>
		/// Gets a collection with cookies of the response.
		/// </summary>
		public CookieCollection Cookies
		{
			get { return cookies; }
		}

		/// <summary>
		/// Gets the cipher the HTTP connection was switched to.
		/// </summary>
		/// <remarks>
		/// For plain text HTTP connections, <b>null</b> is returned.
		/// </remarks>
		public TlsCipher Cipher
		{
			get { return tlsCipher; }
		}

		/// <summary>
		/// Gets the HTTP version on the server.
		/// </summary>
		/// <remarks>
		/// This is the actual version the server returned in the response HTTP header.
		/// </remarks>
		public Version ProtocolVersion
		{
			get { return reader.Version; }
		}

		/// <summary>
		/// Gets the URL of the Internet resource that responded to the request.
		/// </summary>
		/// <remarks>
		/// This is the URI to the responding resource which is further based on the redirects, etc.
		/// </remarks>
		public override Uri ResponseUri
		{
			get { return socketUri; }
		}

		/// <summary>
		/// Gets value of the server header.
		/// </summary>
		/// <remarks>
		/// The response Server header contains the software information of the server.
		/// </remarks>
		public string Server
		{
			get { return reader.Headers["Server"]; }
		}

		/// <summary>
		/// Returns the data stream from the Internet resource.
		/// </summary>
		/// <returns>An instance of the <see cref="Stream"/> class for reading data from the Internet resource.</returns>
		/// <exception cref="ObjectDisposedException">
		/// The <see cref="HttpResponse"/> object has been closed or
		/// disposed.
		/// </exception>
		/// <exception cref="WebException">
		/// A protocol level error occurred (such as an unexpected response
		/// from the server).
		/// </exception>
		public override Stream GetResponseStream()
		{
			try
			{
				// Protocol errors from the reader are rethrown with this response attached, so
				// callers can still inspect status and headers.
				return reader.GetResponseStream();
			}
			catch (HttpException e)
			{
				throw e.WithResponse(this);
			}
		}

		/// <summary>
		/// Gets the status of the response.
		/// </summary>
		public HttpStatusCode StatusCode { get { return reader.StatusCode; } }

		/// <summary>
		/// Gets the status description returned with the response.
		/// </summary>
		public string StatusDescription { get { return reader.StatusDescription; } }

		/// <summary>
		/// Gets the character set of the response.
		/// </summary>
		public string CharacterSet
		{
			get
			{
				// Worked out once from Content-Type. For "text/html; Charset=UTF-8" the ';' split
				// gives " Charset=UTF-8", which contains charset in any case, and the '=' split
				// yields "UTF-8". With no Content-Type the result is an empty string. With a
				// Content-Type that has no charset it stays null, so the header is scanned again
				// on each read.
				if (characterSet == null)
				{
					var contentType = Headers["Content-Type"];
					if (contentType != null)
					{
						var attributes = contentType.Split(';');
						foreach (var attr in attributes)
						{
							if (attr.IndexOf("charset", 0, StringComparison.OrdinalIgnoreCase) >= 0)
							{
								var charsetParts = attr.Split('=');
								if (charsetParts.Length > 1)
								{
									characterSet = charsetParts[1].Trim();
									break;
								}
							}
						}
					}
					else
						characterSet = String.Empty;
				}
				return characterSet;
			}
		}

		/// <summary>
		/// Gets the encoding used for transmitting the response's body.
		/// </summary>
		public string ContentEncoding
		{
			get { return Headers["Content-Encoding"]; }
		}

		/// <summary>
		/// Gets the method used to return the response.
		/// </summary>
		public string Method
		{
			get { return method; }
			private set { method = value; }
		}

		/// <summary>
		/// Gets the last modified date and time for the requested resource.
		/// </summary>
		public DateTime LastModified
		{
			get
			{
				if (lastModified == null)
				{
					var lastModifiedHeader = Headers["Last-Modified"];
					if (string.IsNullOrEmpty(lastModifiedHeader))
					{
						// The fallback is the local time at which this response object was
						// created.
						lastModified = requestStart; // return start of the request processing
					}
					else
					{
						DateTime parsedLastModified;
						if (HttpHelper.TryParseDate(lastModifiedHeader, out parsedLastModified))
						{
							// The parsed value is UTC and is converted to local time, matching the
							// local-time fallback above.
							lastModified = parsedLastModified.ToLocalTime();
						}
						else
						{
							throw new ProtocolViolationException(pririvia.StringUtil.Format("The value of the Last-Modified header is invalid ({0}).", lastModifiedHeader));
						}
					}
				}
				return lastModified.Value;
			}
		}

		/// <summary>
		/// Closes the response and releases any connection associated with the response.
		/// </summary>
		public override void Close()
		{
			// Close and CloseReader both just close the reader; the second gives internal callers
			// the same action without going through the public override.
			reader.Close();
		}

		internal Task ReadAllAsync()
		{
			return reader.ReadAllAsync();
		}

		internal void CloseReader()
		{
			reader.Close();
		}
	}
}
