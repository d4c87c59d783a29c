using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Rebex.Legacy;
using Rebex.Net;
using Xunit;
using WebClient = Rebex.Net.WebClient;

namespace Security.Tests
{
	public class HttpClientTests : IDisposable
	{
		private readonly HttpListener listener;
		private readonly string url;
		private Func<HttpListenerContext, Task> handler;
		private readonly List<string> seen = new List<string>();

		// An HttpListener on 127.0.0.1 at a port found free now; each test sets the handler.
		public HttpClientTests()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			url = "http://127.0.0.1:" + port + "/";
			listener = new HttpListener();
			listener.Prefixes.Add(url);
			listener.Start();
			Task.Run(async () =>
			{
				while (listener.IsListening)
				{
					HttpListenerContext context;
					try { context = await listener.GetContextAsync(); }
					catch (Exception) { return; }
					_ = Task.Run(async () =>
					{
						lock (seen) seen.Add(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " " + context.Request.Headers["Authorization"]);
						try { await handler(context); }
						finally { context.Response.Close(); }
					});
				}
			});
		}

		public void Dispose()
		{
			listener.Close();
		}

		private static Task Reply(HttpListenerContext context, string text, int status = 200)
		{
			context.Response.StatusCode = status;
			byte[] data = Encoding.UTF8.GetBytes(text);
			context.Response.ContentLength64 = data.Length;
			return context.Response.OutputStream.WriteAsync(data, 0, data.Length);
		}

		private static string ReadAll(WebResponse response)
		{
			using (var reader = new StreamReader(response.GetResponseStream()))
				return reader.ReadToEnd();
		}

		[Fact]
		public void GetGivesStatusHeadersCookiesAndBody()
		{
			handler = context =>
			{
				context.Response.ContentType = "text/plain; charset=utf-8";
				context.Response.Headers["Last-Modified"] = "Sun, 06 Nov 1994 08:49:37 GMT";
				context.Response.Headers.Add("Set-Cookie", "id=42; Path=/");
				return Reply(context, "hello " + context.Request.Headers["Cookie"]);
			};
			var creator = new HttpRequestCreator();
			creator.Register();
			var request = (HttpRequest)WebRequest.Create(url + "a?b=1");
			request.CookieContainer = new CookieContainer();
			using (var response = (HttpResponse)request.GetResponse())
			{
				Assert.Equal(HttpStatusCode.OK, response.StatusCode);
				Assert.Equal("utf-8", response.CharacterSet);
				Assert.Equal(new DateTime(1994, 11, 6, 8, 49, 37, DateTimeKind.Utc), response.LastModified.ToUniversalTime());
				Assert.Equal("42", response.Cookies["id"].Value);
				Assert.Equal(6, response.ContentLength);
				Assert.Equal("hello ", ReadAll(response));
			}
			Assert.Equal("42", request.CookieContainer.GetCookies(new Uri(url))["id"].Value);

			var second = creator.Create(url + "c");
			second.CookieContainer = request.CookieContainer;
			using (var response = second.GetResponse())
				Assert.Equal("hello id=42", ReadAll(response));
		}

		[Fact]
		public void ChunkedAndGzipBodiesAreDecoded()
		{
			string text = string.Concat(Enumerable.Repeat("chunk of text ", 2000));
			handler = async context =>
			{
				byte[] data = Encoding.UTF8.GetBytes(text);
				if (context.Request.Url.AbsolutePath == "/gzip" && context.Request.Headers["Accept-Encoding"] == "gzip")
				{
					var packed = new MemoryStream();
					using (var gzip = new GZipStream(packed, CompressionMode.Compress, true))
						gzip.Write(data, 0, data.Length);
					data = packed.ToArray();
					context.Response.AddHeader("Content-Encoding", "gzip");
				}
				context.Response.SendChunked = true;
				for (int i = 0; i < data.Length; i += 1000)
					await context.Response.OutputStream.WriteAsync(data, i, Math.Min(1000, data.Length - i));
			};
			var creator = new HttpRequestCreator();
			foreach (string path in new[] { "chunked", "gzip" })
			{
				var request = creator.Create(url + path);
				request.AutomaticDecompression = DecompressionMethods.GZip;
				using (var response = request.GetResponse())
				{
					Assert.Equal(-1, response.ContentLength);
					Assert.Equal(text, ReadAll(response));
				}
			}
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void PostSendsTheBody(bool buffered)
		{
			handler = context =>
			{
				string body = new StreamReader(context.Request.InputStream).ReadToEnd();
				return Reply(context, context.Request.HttpMethod + " " + (context.Request.Headers["Transfer-Encoding"] ?? context.Request.ContentLength64.ToString()) + " " + body);
			};
			var request = new HttpRequestCreator().Create(url + "post");
			request.Method = "POST";
			request.AllowWriteStreamBuffering = buffered;
			using (var stream = request.GetRequestStream())
			{
				byte[] data = Encoding.ASCII.GetBytes("name=value");
				stream.Write(data, 0, 4);
				stream.Write(data, 4, 6);
			}
			using (var response = request.GetResponse())
				Assert.Equal(buffered ? "POST 10 name=value" : "POST chunked name=value", ReadAll(response));
		}

		[Fact]
		public void RedirectIsFollowed()
		{
			handler = context =>
			{
				if (context.Request.Url.AbsolutePath == "/old")
				{
					context.Response.Redirect(url + "new");
					return Task.CompletedTask;
				}
				return Reply(context, "moved " + context.Request.HttpMethod);
			};
			var request = new HttpRequestCreator().Create(url + "old");
			request.Method = "POST";
			request.ContentLength = 0;
			using (var response = request.GetResponse())
			{
				Assert.Equal(url + "new", response.ResponseUri.ToString());
				Assert.Equal("moved GET", ReadAll(response));
			}
		}

		[Fact]
		public void BasicChallengeIsAnsweredAndRemembered()
		{
			string expected = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("user:secret"));
			handler = context =>
			{
				if (context.Request.Headers["Authorization"] != expected)
				{
					context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"test\"");
					return Reply(context, "denied", 401);
				}
				return Reply(context, "welcome");
			};
			var creator = new HttpRequestCreator();
			var request = creator.Create(url + "private/a");
			request.Credentials = new NetworkCredential("user", "secret");
			using (var response = request.GetResponse())
				Assert.Equal("welcome", ReadAll(response));
			Assert.Equal(new[] { "GET /private/a ", "GET /private/a " + expected }, seen);

			// With PreAuthenticate, a later request below the same directory sends the credentials at once.
			request = creator.Create(url + "private/b");
			request.Credentials = new NetworkCredential("user", "secret");
			request.PreAuthenticate = true;
			using (var response = request.GetResponse())
				Assert.Equal("welcome", ReadAll(response));
			Assert.Equal("GET /private/b " + expected, seen[2]);
			Assert.Equal(3, seen.Count);

			// Wrong credentials end with the 401.
			request = creator.Create(url + "private/c");
			request.Credentials = new NetworkCredential("user", "wrong");
			var error = Assert.Throws<WebException>(() => request.GetResponse());
			Assert.Equal(HttpStatusCode.Unauthorized, ((HttpResponse)error.Response).StatusCode);
		}

		[Fact]
		public void NotFoundSurfacesAsProtocolError()
		{
			handler = context => Reply(context, "no such page", 404);
			var request = new HttpRequestCreator().Create(url + "missing");
			var error = Assert.Throws<WebException>(() => request.GetResponse());
			Assert.Equal(WebExceptionStatus.ProtocolError, error.Status);
			var session = Assert.IsAssignableFrom<NetworkSessionException>(error.InnerException);
			Assert.Equal(NetworkSessionExceptionStatus.ProtocolError, session.Status);
			var response = (HttpResponse)error.Response;
			Assert.Equal(HttpStatusCode.NotFound, response.StatusCode);
			Assert.Equal("no such page", ReadAll(response));

			// A loopback port where nothing listens refuses the connection.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			error = Assert.Throws<WebException>(() => new HttpRequestCreator().Create("http://127.0.0.1:" + port + "/").GetResponse());
			Assert.Equal(WebExceptionStatus.ConnectFailure, error.Status);
			session = Assert.IsAssignableFrom<NetworkSessionException>(error.InnerException);
			Assert.Equal(NetworkSessionExceptionStatus.SocketError, session.Status);
		}

		[Fact]
		public async Task WebClientBeginEndPairsReportProgress()
		{
			handler = async context =>
			{
				string body = await new StreamReader(context.Request.InputStream).ReadToEndAsync();
				await Reply(context, context.Request.HttpMethod + ":" + (body.Length > 0 ? body : "data"));
			};
			string file = Path.GetTempFileName();
			try
			{
				await Task.Run(() =>
				{
					var client = new WebClient();
					var progress = new List<string>();
					client.DownloadProgressChanged += (s, e) => progress.Add("down " + e.BytesTransferred + "/" + e.BytesTotal);
					client.UploadProgressChanged += (s, e) => progress.Add("up " + e.BytesTransferred + "/" + e.BytesTotal);
					var form = new NameValueCollection { { "a", "b c" } };

					using (var stream = client.EndOpenRead(client.BeginOpenRead(url, null, null)))
						Assert.Equal("GET:data", new StreamReader(stream).ReadToEnd());
					Assert.Equal("9", client.EndGetHeaders(client.BeginGetHeaders(url, null, null))["Content-Length"]);
					Assert.Equal("GET:data", Encoding.ASCII.GetString(client.EndDownloadData(client.BeginDownloadData(url, null, null))));
					Assert.Equal("GET:data", client.EndDownloadString(client.BeginDownloadString(url, null, null)));
					client.EndDownloadFile(client.BeginDownloadFile(url, file, null, null));
					Assert.Equal("GET:data", File.ReadAllText(file));
					using (var stream = client.EndOpenWrite(client.BeginOpenWrite(url, "PUT", null, null)))
						stream.Write(Encoding.ASCII.GetBytes("abc"), 0, 3);
					Assert.Equal("7", client.ResponseHeaders["Content-Length"]);
					Assert.Equal("POST:xyz", Encoding.ASCII.GetString(client.EndUploadData(client.BeginUploadData(url, Encoding.ASCII.GetBytes("xyz"), null, null))));
					Assert.Equal("PUT:text", client.EndUploadString(client.BeginUploadString(url, "PUT", "text", null, null)));
					Assert.Equal("POST:GET:data", Encoding.ASCII.GetString(client.EndUploadFile(client.BeginUploadFile(url, file, null, null))));
					Assert.Equal("POST:a=b+c", Encoding.ASCII.GetString(client.EndUploadValues(client.BeginUploadValues(url, form, null, null))));

					// Bytes so far and the total (empty when unknown) after each block, in the order of the calls above.
					Assert.Equal("down 8/8, down 8/8, down 8/8, down 8/8, up 3/, down 7/7, up 3/3, down 8/8, up 4/4, down 8/8, up 8/8, down 13/13, up 1/5, up 2/5, up 5/5, down 10/10", string.Join(", ", progress));
				});
			}
			finally
			{
				File.Delete(file);
			}
		}

		// Answers each connection in turn with one of the answers given, then closes it.
		private static string RawServer(params string[] answers)
		{
			var server = new TcpListener(IPAddress.Loopback, 0);
			server.Start();
			Task.Run(async () =>
			{
				foreach (string answer in answers)
				{
					using (var client = await server.AcceptTcpClientAsync())
					{
						var stream = client.GetStream();
						var request = new StringBuilder();
						var buffer = new byte[1024];
						while (!request.ToString().Contains("\r\n\r\n"))
							request.Append(Encoding.ASCII.GetString(buffer, 0, await stream.ReadAsync(buffer, 0, buffer.Length)));
						byte[] data = Encoding.ASCII.GetBytes(answer);
						await stream.WriteAsync(data, 0, data.Length);
					}
				}
				server.Stop();
			});
			return "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port + "/";
		}

		[Fact]
		public void KeptAliveConnectionClosedByServerIsReplaced()
		{
			// The first connection says nothing of closing, so the client keeps it, but the server closes it.
			string address = RawServer("HTTP/1.1 200 OK\r\nContent-Length: 3\r\n\r\none", "HTTP/1.1 200 OK\r\nContent-Length: 3\r\n\r\ntwo");
			var creator = new HttpRequestCreator();
			using (var response = creator.Create(address).GetResponse())
				Assert.Equal("one", ReadAll(response));
			Thread.Sleep(100);
			using (var response = creator.Create(address).GetResponse())
				Assert.Equal("two", ReadAll(response));
		}

		[Theory]
		[InlineData("5;name=value\r\nhello\r\n1\r\n \r\nA\r\n0123456789\r\n0\r\nTrailer: x\r\n\r\n", "hello 0123456789")]
		[InlineData("5\r\nhello\r\nZ\r\n", null)]
		[InlineData("5\r\nhelloX\r\n0\r\n\r\n", null)]
		[InlineData("5\r\nhel", null)]
		public void ChunkedFraming(string chunks, string expected)
		{
			string address = RawServer("HTTP/1.1 200 OK\r\nTransfer-Encoding: chunked\r\n\r\n" + chunks);
			using (var response = new HttpRequestCreator().Create(address).GetResponse())
			{
				if (expected != null)
					Assert.Equal(expected, ReadAll(response));
				else
					Assert.ThrowsAny<NetworkSessionException>(() => ReadAll(response));
			}
		}

		[Fact]
		public void RedirectLoopStopsAtTheLimit()
		{
			handler = context =>
			{
				context.Response.Redirect(url + "loop");
				return Task.CompletedTask;
			};
			var request = new HttpRequestCreator().Create(url + "loop");
			request.MaximumAutomaticRedirections = 3;
			var error = Assert.Throws<WebException>(() => request.GetResponse());
			Assert.Equal(WebExceptionStatus.ProtocolError, error.Status);
			Assert.Equal(HttpStatusCode.Found, ((HttpResponse)error.Response).StatusCode);
			Assert.Equal(4, seen.Count);
		}

		[Theory]
		[InlineData("")]
		[InlineData("HTTP/1.1 200 OK\r\nContent-Le")]
		[InlineData("HTTP/1.1 200 OK\r\nContent-Length: 5\r\n")]
		public void ConnectionClosedBeforeHeadersEnd(string answer)
		{
			var request = new HttpRequestCreator().Create(RawServer(answer));
			var error = Assert.Throws<WebException>(() => request.GetResponse());
			Assert.Equal(WebExceptionStatus.ConnectionClosed, error.Status);
			Assert.Null(error.Response);
		}
	}
}
