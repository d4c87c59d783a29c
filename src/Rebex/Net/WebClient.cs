using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Rebex.Net.Internal;

namespace Rebex.Net
{
	/// <summary>
	/// Downloads and uploads data over HTTP and HTTPS with the requests of an <see cref="HttpRequestCreator"/>,
	/// reporting the progress of each transfer.
	/// </summary>
	/// <remarks>
	/// The task methods take the <see cref="SynchronizationContext"/> that the progress events are
	/// raised on; with null they are raised on the thread that transfers the data.
	/// </remarks>
	public class WebClient
	{
		private readonly HttpRequestCreator creator;
		private WebHeaderCollection headers;
		private WebHeaderCollection responseHeaders;
		private ICredentials credentials;
		private Encoding encoding;

		/// <summary>
		/// Creates a client with a request creator of its own.
		/// </summary>
		public WebClient()
			: this(new HttpRequestCreator())
		{
		}

		/// <summary>
		/// Creates a client that makes its requests with the creator.
		/// </summary>
		public WebClient(HttpRequestCreator creator)
		{
			if (creator == null)
			{
				throw new ArgumentNullException("creator");
			}
			this.creator = creator;
			this.headers = new WebHeaderCollection();
			this.encoding = Encoding.UTF8;
		}

		/// <summary>
		/// Occurs as data of a download or of a response arrives.
		/// </summary>
		public event EventHandler<WebClientProgressChangedEventArgs> DownloadProgressChanged;

		/// <summary>
		/// Occurs as data of an upload is sent.
		/// </summary>
		public event EventHandler<WebClientProgressChangedEventArgs> UploadProgressChanged;

		/// <summary>
		/// Gets or sets the header fields sent with each request.
		/// </summary>
		public WebHeaderCollection Headers
		{
			get { return this.headers; }
			set { this.headers = value ?? new WebHeaderCollection(); }
		}

		/// <summary>
		/// Gets the header fields of the last response.
		/// </summary>
		public WebHeaderCollection ResponseHeaders
		{
			get { return this.responseHeaders; }
		}

		/// <summary>
		/// Gets or sets the credentials that answer authentication challenges.
		/// </summary>
		public ICredentials Credentials
		{
			get { return this.credentials; }
			set { this.credentials = value; }
		}

		/// <summary>
		/// Gets or sets the encoding of uploaded strings, and of downloaded ones whose response names no character set.
		/// </summary>
		public Encoding Encoding
		{
			get
			{
				return this.encoding;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				this.encoding = value;
			}
		}

		public Task<Stream> OpenReadTaskAsync(string address, SynchronizationContext context)
		{
			return this.OpenReadTaskAsync(new Uri(address), context);
		}

		/// <summary>
		/// Opens the resource for reading; closing the stream closes the response.
		/// </summary>
		public async Task<Stream> OpenReadTaskAsync(Uri address, SynchronizationContext context)
		{
			WebResponse response = await this.GetResponseAsync(this.CreateRequest(address, "GET")).ConfigureAwait(false);
			return new WebClientStream(response.GetResponseStream(), response.ContentLength, this.Reporter(context, false), response.Close);
		}

		public Task<WebHeaderCollection> GetHeadersTaskAsync(string address, SynchronizationContext context)
		{
			return this.GetHeadersTaskAsync(new Uri(address), context);
		}

		/// <summary>
		/// Returns the header fields the server sends in answer to a HEAD request.
		/// </summary>
		public async Task<WebHeaderCollection> GetHeadersTaskAsync(Uri address, SynchronizationContext context)
		{
			using (WebResponse response = await this.GetResponseAsync(this.CreateRequest(address, "HEAD")).ConfigureAwait(false))
			{
				return response.Headers;
			}
		}

		public Task<byte[]> DownloadTaskAsync(string address, SynchronizationContext context)
		{
			return this.DownloadTaskAsync(new Uri(address), context);
		}

		/// <summary>
		/// Downloads the resource as bytes.
		/// </summary>
		public async Task<byte[]> DownloadTaskAsync(Uri address, SynchronizationContext context)
		{
			WebResponse response = await this.GetResponseAsync(this.CreateRequest(address, "GET")).ConfigureAwait(false);
			return await this.ReadResponseAsync(response, context).ConfigureAwait(false);
		}

		public Task<string> DownloadStringTaskAsync(string address, SynchronizationContext context)
		{
			return this.DownloadStringTaskAsync(new Uri(address), context);
		}

		/// <summary>
		/// Downloads the resource as text, decoded with the response's character set or <see cref="Encoding"/>.
		/// </summary>
		public async Task<string> DownloadStringTaskAsync(Uri address, SynchronizationContext context)
		{
			WebResponse response = await this.GetResponseAsync(this.CreateRequest(address, "GET")).ConfigureAwait(false);
			using (Stream body = new WebClientStream(response.GetResponseStream(), response.ContentLength, this.Reporter(context, false), response.Close))
			{
				return await HttpHelper.ReadStringAsync(body, this.GetEncoding(response)).ConfigureAwait(false);
			}
		}

		public Task DownloadFileTaskAsync(string address, string fileName, SynchronizationContext context)
		{
			return this.DownloadFileTaskAsync(new Uri(address), fileName, context);
		}

		/// <summary>
		/// Downloads the resource into the file.
		/// </summary>
		public async Task DownloadFileTaskAsync(Uri address, string fileName, SynchronizationContext context)
		{
			WebResponse response = await this.GetResponseAsync(this.CreateRequest(address, "GET")).ConfigureAwait(false);
			using (Stream body = new WebClientStream(response.GetResponseStream(), response.ContentLength, this.Reporter(context, false), response.Close))
			using (FileStream file = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None, HttpHelper.ReadBufferSize, true))
			{
				await body.CopyToAsync(file).ConfigureAwait(false);
			}
		}

		public Task<Stream> OpenWriteTaskAsync(string address, SynchronizationContext context)
		{
			return this.OpenWriteTaskAsync(new Uri(address), null, context);
		}

		public Task<Stream> OpenWriteTaskAsync(Uri address, SynchronizationContext context)
		{
			return this.OpenWriteTaskAsync(address, null, context);
		}

		public Task<Stream> OpenWriteTaskAsync(string address, string method, SynchronizationContext context)
		{
			return this.OpenWriteTaskAsync(new Uri(address), method, context);
		}

		/// <summary>
		/// Opens a stream for the body of a request (POST by default); closing it sends the request and reads the response.
		/// </summary>
		public async Task<Stream> OpenWriteTaskAsync(Uri address, string method, SynchronizationContext context)
		{
			HttpRequest request = this.CreateRequest(address, method ?? "POST");
			Stream body = await request.GetRequestStreamAsync().ConfigureAwait(false);
			return new WebClientStream(body, -1, this.Reporter(context, true), () =>
			{
				WebResponse response = this.GetResponseAsync(request).GetAwaiter().GetResult();
				this.ReadResponseAsync(response, context).GetAwaiter().GetResult();
			});
		}

		public Task<byte[]> UploadTaskAsync(string address, byte[] data, SynchronizationContext context)
		{
			return this.UploadTaskAsync(new Uri(address), null, data, context);
		}

		public Task<byte[]> UploadTaskAsync(Uri address, byte[] data, SynchronizationContext context)
		{
			return this.UploadTaskAsync(address, null, data, context);
		}

		public Task<byte[]> UploadTaskAsync(string address, string method, byte[] data, SynchronizationContext context)
		{
			return this.UploadTaskAsync(new Uri(address), method, data, context);
		}

		/// <summary>
		/// Sends the bytes as the body of a request (POST by default) and returns the response body.
		/// </summary>
		public Task<byte[]> UploadTaskAsync(Uri address, string method, byte[] data, SynchronizationContext context)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			return this.UploadAsync(address, method, null, data.Length, body => body.WriteAsync(data, 0, data.Length), context);
		}

		public Task<byte[]> UploadTaskAsync(string address, NameValueCollection data, SynchronizationContext context)
		{
			return this.UploadTaskAsync(new Uri(address), null, data, context);
		}

		public Task<byte[]> UploadTaskAsync(Uri address, NameValueCollection data, SynchronizationContext context)
		{
			return this.UploadTaskAsync(address, null, data, context);
		}

		public Task<byte[]> UploadTaskAsync(string address, string method, NameValueCollection data, SynchronizationContext context)
		{
			return this.UploadTaskAsync(new Uri(address), method, data, context);
		}

		/// <summary>
		/// Sends the values as a URL-encoded form (POST by default) and returns the response body.
		/// </summary>
		public Task<byte[]> UploadTaskAsync(Uri address, string method, NameValueCollection data, SynchronizationContext context)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			long length = HttpHelper.GetUrlEncodedFormLength(data, this.encoding);
			return this.UploadAsync(address, method, "application/x-www-form-urlencoded", length, body =>
			{
				HttpHelper.WriteUrlEncodedForm(data, body, this.encoding);
				return Task.CompletedTask;
			}, context);
		}

		public Task<string> UploadStringTaskAsync(string address, string data, SynchronizationContext context)
		{
			return this.UploadStringTaskAsync(new Uri(address), null, data, context);
		}

		public Task<string> UploadStringTaskAsync(Uri address, string data, SynchronizationContext context)
		{
			return this.UploadStringTaskAsync(address, null, data, context);
		}

		public Task<string> UploadStringTaskAsync(string address, string method, string data, SynchronizationContext context)
		{
			return this.UploadStringTaskAsync(new Uri(address), method, data, context);
		}

		/// <summary>
		/// Sends the text, encoded with <see cref="Encoding"/>, as the body of a request (POST by default) and returns the response as text.
		/// </summary>
		public async Task<string> UploadStringTaskAsync(Uri address, string method, string data, SynchronizationContext context)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			byte[] response = await this.UploadAsync(address, method, null, this.encoding.GetByteCount(data), body =>
			{
				HttpHelper.WriteString(data, body, this.encoding);
				return Task.CompletedTask;
			}, context).ConfigureAwait(false);
			return this.encoding.GetString(response);
		}

		public Task<byte[]> UploadFileTaskAsync(string address, string fileName, SynchronizationContext context)
		{
			return this.UploadFileTaskAsync(new Uri(address), null, fileName, context);
		}

		public Task<byte[]> UploadFileTaskAsync(Uri address, string fileName, SynchronizationContext context)
		{
			return this.UploadFileTaskAsync(address, null, fileName, context);
		}

		public Task<byte[]> UploadFileTaskAsync(string address, string method, string fileName, SynchronizationContext context)
		{
			return this.UploadFileTaskAsync(new Uri(address), method, fileName, context);
		}

		/// <summary>
		/// Sends the content of the file as the body of a request (POST by default) and returns the response body.
		/// </summary>
		public async Task<byte[]> UploadFileTaskAsync(Uri address, string method, string fileName, SynchronizationContext context)
		{
			using (FileStream file = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read, HttpHelper.ReadBufferSize, true))
			{
				return await this.UploadAsync(address, method, null, file.Length, body => file.CopyToAsync(body), context).ConfigureAwait(false);
			}
		}

		private HttpRequest CreateRequest(Uri address, string method)
		{
			HttpRequest request = this.creator.Create(address);
			request.Method = method;
			request.Credentials = this.credentials;
			foreach (string name in this.headers.AllKeys)
			{
				request.Headers[name] = this.headers[name];
			}
			return request;
		}

		private async Task<WebResponse> GetResponseAsync(HttpRequest request)
		{
			WebResponse response = await request.GetResponseAsync().ConfigureAwait(false);
			this.responseHeaders = response.Headers;
			return response;
		}

		private async Task<byte[]> UploadAsync(Uri address, string method, string contentType, long length, Func<Stream, Task> write, SynchronizationContext context)
		{
			HttpRequest request = this.CreateRequest(address, method ?? "POST");
			if (contentType != null && request.ContentType == null)
			{
				request.ContentType = contentType;
			}
			request.ContentLength = length;
			using (Stream body = new WebClientStream(await request.GetRequestStreamAsync().ConfigureAwait(false), length, this.Reporter(context, true), null))
			{
				await write(body).ConfigureAwait(false);
			}
			WebResponse response = await this.GetResponseAsync(request).ConfigureAwait(false);
			return await this.ReadResponseAsync(response, context).ConfigureAwait(false);
		}

		private async Task<byte[]> ReadResponseAsync(WebResponse response, SynchronizationContext context)
		{
			using (Stream body = new WebClientStream(response.GetResponseStream(), response.ContentLength, this.Reporter(context, false), response.Close))
			{
				MemoryStream data = new MemoryStream();
				await body.CopyToAsync(data).ConfigureAwait(false);
				return data.ToArray();
			}
		}

		private Encoding GetEncoding(WebResponse response)
		{
			HttpResponse http = response as HttpResponse;
			string charset = http == null ? null : http.CharacterSet;
			if (!string.IsNullOrEmpty(charset))
			{
				try
				{
					return Encoding.GetEncoding(charset.Trim('"'));
				}
				catch (ArgumentException)
				{
				}
			}
			return this.encoding;
		}

		/// <summary>
		/// Returns what raises the download or upload progress event on the context.
		/// </summary>
		private Action<long, long> Reporter(SynchronizationContext context, bool upload)
		{
			return (transferred, total) =>
			{
				EventHandler<WebClientProgressChangedEventArgs> handler = upload ? this.UploadProgressChanged : this.DownloadProgressChanged;
				if (handler == null)
				{
					return;
				}
				WebClientProgressChangedEventArgs args = new WebClientProgressChangedEventArgs(transferred, total);
				if (context != null)
				{
					context.Post(state => handler(this, args), null);
				}
				else
				{
					handler(this, args);
				}
			};
		}
	}
}
