using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using pririvia;
using Xunit;

namespace Security.Tests
{
	public class SocksServerTests
	{
		// Runs one qmukf session for the first client of a loopback listener; returns the client's stream.
		private static async Task<NetworkStream> ConnectToSessionAsync(pjlvd settings)
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var client = new TcpClient();
			await client.ConnectAsync(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
			Socket socket = await listener.AcceptSocketAsync();
			listener.Stop();
			_ = Task.Run(async () =>
			{
				using (var session = new qmukf(socket, new bpmpu(settings)))
				{
					try { await session.ixnuo(); } catch (Exception) { }
				}
			});
			NetworkStream stream = client.GetStream();
			stream.ReadTimeout = 10000;
			return stream;
		}

		private static byte[] Read(Stream stream, int count)
		{
			var data = new byte[count];
			stream.ReadExactly(data, 0, count);
			return data;
		}

		private static async Task<hvbio> ConnectDirectAsync(EndPoint endPoint)
		{
			var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			await socket.ConnectAsync(endPoint);
			return new hvbio(new CommunicationChannel(socket), socket.LocalEndPoint, socket.RemoteEndPoint);
		}

		[Fact]
		public async Task ConnectThroughSessionGetsThePage()
		{
			int port;
			using (var probe = new TcpListener(IPAddress.Loopback, 0))
			{
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			var http = new HttpListener();
			http.Prefixes.Add("http://127.0.0.1:" + port + "/");
			http.Start();
			try
			{
				_ = http.GetContextAsync().ContinueWith(t =>
				{
					byte[] page = Encoding.ASCII.GetBytes("page " + t.Result.Request.Url.AbsolutePath);
					t.Result.Response.OutputStream.Write(page, 0, page.Length);
					t.Result.Response.Close();
				});
				var settings = new pjlvd { ykxqo = ConnectDirectAsync };
				NetworkStream stream = await ConnectToSessionAsync(settings);
				stream.Write(new byte[] { 5, 1, 0 });
				Assert.Equal(new byte[] { 5, 0 }, Read(stream, 2));
				stream.Write(new byte[] { 5, 1, 0, 1, 127, 0, 0, 1, (byte)(port >> 8), (byte)port });
				byte[] reply = Read(stream, 10);
				Assert.Equal(new byte[] { 5, 0, 0, 1, 127, 0, 0, 1 }, reply[..8]);
				stream.Write(Encoding.ASCII.GetBytes("GET /hello HTTP/1.1\r\nHost: 127.0.0.1\r\nConnection: close\r\n\r\n"));
				string response = new StreamReader(stream).ReadToEnd();
				Assert.StartsWith("HTTP/1.1 200", response);
				Assert.Contains("page /hello", response);
			}
			finally
			{
				http.Close();
			}
		}

		[Theory]
		[InlineData("secret", 0)]
		[InlineData("wrong", 2)]
		public async Task CredentialsAreChecked(string password, byte status)
		{
			var settings = new pjlvd { jvwfq = (user, pass) => Task.FromResult(user == "joe" && pass == "secret") };
			NetworkStream stream = await ConnectToSessionAsync(settings);
			stream.Write(new byte[] { 5, 2, 0, 2 });
			Assert.Equal(new byte[] { 5, 2 }, Read(stream, 2));
			byte[] request = Encoding.ASCII.GetBytes("\u0001\u0003joe\u0000" + password);
			request[5] = (byte)password.Length;
			stream.Write(request);
			Assert.Equal(new byte[] { 1, status }, Read(stream, 2));
			if (status != 0)
			{
				Assert.Equal(0, stream.Read(new byte[1], 0, 1));
			}
		}

		[Theory]
		[InlineData(false, 2)]
		[InlineData(true, 0)]
		public async Task MethodNotOfferedIsAnsweredNoAcceptable(bool withPassword, byte offered)
		{
			var settings = new pjlvd();
			if (withPassword)
			{
				settings.jvwfq = (user, pass) => Task.FromResult(true);
			}
			NetworkStream stream = await ConnectToSessionAsync(settings);
			stream.Write(new byte[] { 5, 1, offered });
			Assert.Equal(new byte[] { 5, 0xFF }, Read(stream, 2));
			Assert.Equal(0, stream.Read(new byte[1], 0, 1));
		}

		[Theory]
		[InlineData(new byte[] { 1, 10, 1, 2, 3, 0, 80 }, "10.1.2.3:80")]
		[InlineData(new byte[] { 4, 0x20, 1, 0x0d, 0xb8, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 187 }, "[2001:db8::1]:443")]
		[InlineData(new byte[] { 3, 9, (byte)'l', (byte)'o', (byte)'c', (byte)'a', (byte)'l', (byte)'h', (byte)'o', (byte)'s', (byte)'t', 0x1f, 0x90 }, "localhost:8080")]
		public async Task AddressTypesReachTheConnector(byte[] address, string expected)
		{
			var requested = new TaskCompletionSource<EndPoint>(TaskCreationOptions.RunContinuationsAsynchronously);
			var settings = new pjlvd { ykxqo = endPoint => { requested.SetResult(endPoint); return Task.FromResult<hvbio>(null); } };
			NetworkStream stream = await ConnectToSessionAsync(settings);
			stream.Write(new byte[] { 5, 1, 0 });
			Read(stream, 2);
			stream.Write(new byte[] { 5, 1, 0 });
			stream.Write(address);
			EndPoint endPoint = await requested.Task;
			string text = endPoint is DnsEndPoint dns ? dns.Host + ":" + dns.Port : endPoint.ToString();
			Assert.Equal(expected, text);
			Assert.Equal(new byte[] { 5, 2 }, Read(stream, 2));
		}
	}
}
