using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Rebex.Net.Servers;
using Xunit;

namespace Security.Tests
{
	public class WebServerTests
	{
		// Answers with the method, the path and the body of the request.
		private static async Task<HttpResponseMessage> Echo(HttpRequestMessage request, CancellationToken cancellation)
		{
			string body = request.Content != null ? await request.Content.ReadAsStringAsync() : "";
			return new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(request.Method + " " + request.RequestUri.AbsolutePath + " " + body) };
		}

		private static HttpClient Client(Action onConnect)
		{
			var handler = new SocketsHttpHandler
			{
				MaxConnectionsPerServer = 1,
				ConnectCallback = async (context, cancellation) =>
				{
					onConnect();
					var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
					await socket.ConnectAsync(context.DnsEndPoint, cancellation);
					return new NetworkStream(socket, true);
				}
			};
			return new HttpClient(handler);
		}

		[Theory]
		[InlineData(null, 1)]
		[InlineData(false, 2)]
		public async Task ServesRequestsAndRestartsOnSamePort(bool? keepAlive, int connections)
		{
			var server = new WebServer(new IPEndPoint(IPAddress.Loopback, 0), "test", Echo);
			server.KeepAlive = keepAlive;
			await server.StartAsync();
			Assert.True(server.IsListening);
			string url = "http://" + server.EndPoint + "/hello";
			int connects = 0;
			using (HttpClient client = Client(() => Interlocked.Increment(ref connects)))
			{
				Assert.Equal("GET /hello ", await client.GetStringAsync(url));
				HttpResponseMessage response = await client.PostAsync(url, new StringContent("data"));
				Assert.Equal("POST /hello data", await response.Content.ReadAsStringAsync());
				Assert.Equal("test", response.Headers.Server.ToString());
			}
			Assert.Equal(connections, connects);

			await server.StopAsync();
			Assert.Equal(ServiceStatus.Stopped, server.Status);
			Assert.False(server.IsListening);
			await Assert.ThrowsAnyAsync<SocketException>(() => new TcpClient().ConnectAsync((IPEndPoint)server.EndPoint));

			await server.StartAsync();
			using (HttpClient client = Client(() => { }))
			{
				Assert.Equal("GET /hello ", await client.GetStringAsync(url));
			}
			await server.StopAsync();
			await server.DisposeAsync();
		}

		[Theory]
		[InlineData("GET /old HTTP/1.0\r\n\r\n", "HTTP/1.1 200 OK", "Connection: close")]
		[InlineData("GET /x HTTP/1.1\r\nHost: a\r\nConnection: close\r\n\r\n", "HTTP/1.1 200 OK", "Connection: close")]
		[InlineData("GARBAGE\r\n\r\n", "HTTP/1.1 400 Bad Request", "Connection: close")]
		[InlineData("POST / HTTP/1.1\r\nHost: a\r\nTransfer-Encoding: chunked\r\n\r\n0\r\n\r\n", "HTTP/1.1 501 Not Implemented", "Connection: close")]
		public async Task AnswersRawRequests(string request, string statusLine, string connection)
		{
			var server = new WebServer(new IPEndPoint(IPAddress.Loopback, 0), "test", Echo);
			await server.StartAsync();
			try
			{
				using (var client = new TcpClient())
				{
					await client.ConnectAsync((IPEndPoint)server.EndPoint);
					NetworkStream stream = client.GetStream();
					stream.ReadTimeout = 10000;
					stream.Write(Encoding.ASCII.GetBytes(request));
					string response = new StreamReader(stream, Encoding.Latin1).ReadToEnd();
					Assert.StartsWith(statusLine + "\r\n", response);
					Assert.Contains("\r\n" + connection + "\r\n", response);
				}
			}
			finally
			{
				await server.DisposeAsync();
			}
		}
	}
}
