using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Rebex;
namespace pririvia
{
	internal class qmukf : System.IDisposable
	{
		/// <summary>
		/// Wraps up the processing of one request.
		/// </summary>
		/// <returns></returns>
		public async Task ixnuo()
		{
			tusez<byte> data = new tusez<byte>(1024);
			dlljg buffer = new dlljg(data, clientChannel);
			uqfic method = await TaskExtensions.ConfigureAwait<uqfic>(NegotiateMethodAsync(buffer, clientChannel), false);
			if ((byte)method != 0)
			{
				if (method != uqfic.fqwgn)
				{
					return;
				}
				if (!await TaskExtensions.ConfigureAwait<bool>(AuthenticateAsync(buffer, clientChannel, settings.jvwfq), false))
				{
					return;
				}
			}
			SocksRequest request = await TaskExtensions.ConfigureAwait<SocksRequest>(ReceiveRequestAsync(buffer), false);
			if (request == null)
			{
				return;
			}
			if (request.Command == xugnz.gsjjf)
			{
				await TaskExtensions.ConfigureAwait(ConnectAsync(request.EndPoint), false);
			}
			else if (request.Command == xugnz.pgbfi && settings.uabrd)
			{
				await TaskExtensions.ConfigureAwait(BindAsync(request.EndPoint), false);
			}
			else
			{
				await TaskExtensions.ConfigureAwait(SendReplyAsync(gfmxj.hcxfm, null), false);
			}
		}

		private Task RelayAsync(ISocketChannel hostChannel)
		{
			return TaskHelper.WhenAll(new Task[]
			{
				CopyAsync(clientChannel, hostChannel, 65536, true),
				CopyAsync(hostChannel, clientChannel, 65536, false)
			});
		}

		/// <summary>
		/// Transfers all data (until the end of stream) from one channel to another.
		/// </summary>
		/// <param name="source">The source network chanel.</param>
		/// <param name="target">The target network chanel.</param>
		/// <returns>
		/// A task that represents the asynchronous operation.
		/// </returns>
		private async Task CopyAsync(ISocketChannel source, ISocketChannel target, int bufferSize, bool fromClient)
		{
			using (bzcau<ArraySegment<byte>> rented = nxavl.qkfum<byte>(SharedArrayPool<byte>.Shared, bufferSize))
			{
				ArraySegment<byte> segment = rented.pwpyg;
				while (true)
				{
					int count = await TaskExtensions.ConfigureAwait<int>(source.ReceiveAsync(segment), false);
					if (count == 0)
					{
						break;
					}
					await TaskExtensions.ConfigureAwait(fleuv.xqkbr(target, new ArraySlice<byte>(segment.Array, 0, count)), false);
				}
			}
			await TaskExtensions.ConfigureAwait(target.ShutdownAsync(), false);
		}

		/// <summary>
		/// Encodes the <paramref name="endPoint" /> to the SOCKS protocol.
		/// </summary>
		private static byte[] EncodeEndPoint(EndPoint endPoint, out dzgtc addressType, out ushort port)
		{
			if (endPoint == null)
			{
				addressType = dzgtc.uxbnr;
				port = 0;
				return IPAddress.Any.GetAddressBytes();
			}
			IPEndPoint iPEndPoint = endPoint as IPEndPoint;
			if (iPEndPoint != null)
			{
				byte[] addressBytes = iPEndPoint.Address.GetAddressBytes();
				addressType = ((addressBytes.Length == 4) ? dzgtc.uxbnr : dzgtc.pzvwl);
				port = (ushort)iPEndPoint.Port;
				return addressBytes;
			}
			DnsEndPoint dnsEndPoint = endPoint as DnsEndPoint;
			if (dnsEndPoint != null)
			{
				byte[] array = new byte[1 + dnsEndPoint.Host.Length];
				array[0] = (byte)dnsEndPoint.Host.Length;
				Encoding.ASCII.GetBytes(dnsEndPoint.Host, 0, dnsEndPoint.Host.Length, array, 1);
				addressType = dzgtc.uuxji;
				port = (ushort)dnsEndPoint.Port;
				return array;
			}
			throw new NotSupportedException();
		}

		/// <summary>
		/// Processes the SOCKS5 <c>BIND</c> command.
		/// </summary>
		/// <param name="endPoint">The end point requested by the client.</param>
		/// <returns>
		/// A task that represents the asynchronous operation.
		/// </returns>
		private async Task BindAsync(EndPoint endPoint)
		{
			wtnrr binding = null;
			nveia binder = settings.rnefo;
			if (binder != null)
			{
				binding = binder(endPoint, cancellation.Token);
			}
			if (binding == null)
			{
				await TaskExtensions.ConfigureAwait(SendReplyAsync(gfmxj.bctku, null), false);
				return;
			}
			EndPoint listeningEndPoint = await TaskExtensions.ConfigureAwait<EndPoint>(binding.bkaad, false);
			await TaskExtensions.ConfigureAwait(SendReplyAsync(gfmxj.fqvml, listeningEndPoint), false);
			iegiq.rcbdk(logger, LogLevel.Debug, "SocksServer", "SOCKS5 Bind on session #{0}: (client) {1} <==> {2} (proxy) {3} <==> (waiting for connection).", new object[]
			{
				debbi,
				(clientSocket != null) ? (object)clientSocket.RemoteEndPoint : "-",
				(clientSocket != null) ? (object)clientSocket.LocalEndPoint : "-",
				listeningEndPoint
			});
			hvbio connection = await TaskExtensions.ConfigureAwait<hvbio>(binding.hfzkt, false);
			hostChannel = connection.vysjp;
			await TaskExtensions.ConfigureAwait(SendReplyAsync(gfmxj.fqvml, connection.kjwqb), false);
			await TaskExtensions.ConfigureAwait(RelayAsync(connection.vysjp), false);
			jdesw();
		}

		/// <summary>
		/// Processes the SOCKS5 <c>CONNECT</c> command.
		/// </summary>
		/// <param name="targetEndPoint">The end point to connect to.</param>
		/// <returns>
		/// A task that represents the asynchronous operation.
		/// </returns>
		private async Task ConnectAsync(EndPoint targetEndPoint)
		{
			kdgqu connector = settings.ykxqo;
			hvbio connection = null;
			if (connector != null)
			{
				connection = await TaskExtensions.ConfigureAwait<hvbio>(connector(targetEndPoint), false);
			}
			if (connection == null)
			{
				await TaskExtensions.ConfigureAwait(SendReplyAsync(gfmxj.bctku, null), false);
				return;
			}
			iwsgt = targetEndPoint;
			mbbxf = connection.sifdv;
			hostChannel = connection.vysjp;
			await TaskExtensions.ConfigureAwait(SendReplyAsync(gfmxj.fqvml, connection.sifdv), false);
			iegiq.rcbdk(logger, LogLevel.Debug, "SocksServer", "SOCKS5 Connect on session #{0}: (client) {1} <==> {2} (proxy) {3} <==> {4} (target).", new object[]
			{
				debbi,
				(clientSocket != null) ? (object)clientSocket.RemoteEndPoint : "-",
				(clientSocket != null) ? (object)clientSocket.LocalEndPoint : "-",
				(connection.sifdv != null) ? (object)connection.sifdv : "-",
				targetEndPoint
			});
			await TaskExtensions.ConfigureAwait(RelayAsync(connection.vysjp), false);
			jdesw();
		}

		/// <summary>
		/// Receives the offered methods from the client and replies with the selected one.
		/// </summary>
		/// <param name="buffer">The buffer to be used during reading.</param>
		/// <param name="channel">The channel to write to.</param>
		/// <returns>
		/// A task that represents the asynchronous operation.
		/// </returns>
		private async Task<uqfic> NegotiateMethodAsync(dlljg buffer, ervld channel)
		{
			await TaskExtensions.ConfigureAwait(buffer.oyqhd(2), false);
			buffer.qiyvs(SocksVersion, VersionExpectedMessage);
			byte methodCount = buffer.wbqwh(value => value != 0, "At least one SOCKS5 method is expected.");
			await TaskExtensions.ConfigureAwait(buffer.oyqhd(methodCount), false);
			uqfic selected = uqfic.vpwkf;
			foreach (uqfic method in buffer.qommk.widsv(methodCount))
			{
				if ((settings.jvwfq == null && (byte)method == 0) || (settings.jvwfq != null && method == uqfic.fqwgn))
				{
					selected = method;
					break;
				}
			}
			buffer.qommk.pjnde(methodCount);
			await TaskExtensions.ConfigureAwait(SendCodeAsync(channel, SocksVersion, (byte)selected), false);
			return selected;
		}

		/// <summary>
		/// Receives a request from the client.
		/// </summary>
		/// <param name="buffer">The buffer to be used during reading.</param>
		/// <returns>
		/// A task that represents the asynchronous operation.
		/// </returns>
		private async Task<SocksRequest> ReceiveRequestAsync(dlljg buffer)
		{
			await TaskExtensions.ConfigureAwait(buffer.oyqhd(4), false);
			buffer.qiyvs(SocksVersion, VersionExpectedMessage);
			xugnz command = buffer.siham<xugnz>();
			buffer.qiyvs(0, null);
			dzgtc addressType = buffer.siham<dzgtc>();
			EndPoint endPoint;
			byte[] address;
			ushort port;
			switch (addressType)
			{
				case dzgtc.uxbnr:
					await TaskExtensions.ConfigureAwait(buffer.oyqhd(6), false);
					address = buffer.xqitk(4);
					port = buffer.svtwf();
					endPoint = new IPEndPoint(new IPAddress(address), port);
					break;
				case dzgtc.pzvwl:
					await TaskExtensions.ConfigureAwait(buffer.oyqhd(18), false);
					address = buffer.xqitk(16);
					port = buffer.svtwf();
					endPoint = new IPEndPoint(new IPAddress(address), port);
					break;
				case dzgtc.uuxji:
					byte hostLength = await TaskExtensions.ConfigureAwait<byte>(buffer.wdkqa(), false);
					await TaskExtensions.ConfigureAwait(buffer.oyqhd(hostLength + 2), false);
					string host = buffer.lewxf<string>(hostLength, data => Encoding.ASCII.GetString(data.Array, data.Offset, hostLength));
					port = buffer.svtwf();
					endPoint = new DnsEndPoint(host, port);
					break;
				default:
					await TaskExtensions.ConfigureAwait(SendReplyAsync(gfmxj.fwbki, null), false);
					return null;
			}
			return new SocksRequest
			{
				Command = command,
				EndPoint = endPoint
			};
		}

		private void DisposeSafely<T>(ref T target, string description) where T: class
		{
			IDisposable disposable = Interlocked.Exchange<T>(ref target, null) as IDisposable;
			if (disposable == null)
			{
				return;
			}
			try
			{
				disposable.Dispose();
			}
			catch (Exception e)
			{
				iegiq.sxnlz(logger, LogLevel.Info, "SocksServer", "Unexpected error while disposing {0}: {1}", description, e);
			}
		}

		/// <summary>
		/// Sends a reply from the server to the client.
		/// </summary>
		/// <param name="status">The status to be used.</param>
		/// <param name="endPoint">The end point to be reported in the reply.</param>
		/// <returns>
		/// A task that represents the asynchronous operation.
		/// </returns>
		private async Task SendReplyAsync(gfmxj status, EndPoint endPoint)
		{
			dzgtc addressType;
			ushort port;
			byte[] address = EncodeEndPoint(endPoint, out addressType, out port);
			int length = 6 + address.Length;
			byte[] reply = SharedArrayPool<byte>.Shared.ammrv(length);
			try
			{
				reply[0] = SocksVersion;
				reply[1] = (byte)status;
				reply[2] = 0;
				reply[3] = (byte)addressType;
				Array.Copy(address, 0, reply, 4, address.Length);
				ByteUtil.rclpj(reply, 4 + address.Length, port);
				await TaskExtensions.ConfigureAwait(fleuv.xqkbr(clientChannel, new ArraySlice<byte>(reply, 0, length)), false);
			}
			finally
			{
				SharedArrayPool<byte>.Shared.awylk(reply, false);
			}
		}

		/// <summary>
		/// Validates the username and the password.
		/// </summary>
		/// <param name="buffer">The buffer to be used during reading.</param>
		/// <param name="channel">The channel to write to.</param>
		/// <param name="validationCallback">The method for validating the username and the password.</param>
		/// <returns>
		/// <c>true</c> if username and password are valid, otherwise <c>false</c>.
		/// </returns>
		private async Task<bool> AuthenticateAsync(dlljg buffer, ervld channel, evxdi validationCallback)
		{
			await TaskExtensions.ConfigureAwait(buffer.oyqhd(2), false);
			buffer.qiyvs(AuthVersion, null);
			byte userNameLength = buffer.mbrbd();
			await TaskExtensions.ConfigureAwait(buffer.oyqhd(userNameLength + 1), false);
			string userName = buffer.lewxf<string>(userNameLength, data => Encoding.ASCII.GetString(data.Array, data.Offset, userNameLength));
			byte passwordLength = buffer.mbrbd();
			string password = await TaskExtensions.ConfigureAwait<string>(buffer.mqbqg<string>(passwordLength, data => Encoding.ASCII.GetString(data.Array, data.Offset, passwordLength)), false);
			bool valid = await TaskExtensions.ConfigureAwait<bool>(validationCallback(userName, password), false);
			gfmxj status = valid ? gfmxj.fqvml : gfmxj.bctku;
			await TaskExtensions.ConfigureAwait(SendCodeAsync(channel, AuthVersion, (byte)status), false);
			return valid;
		}

		/// <summary>
		/// Sends two bytes to the client.
		/// </summary>
		/// <param name="channel">The channel to write to.</param>
		/// <param name="code">The first byte.</param>
		/// <param name="code2">The second byte.</param>
		/// <returns>
		/// A task that represents the asynchronous operation.
		/// </returns>
		private static async Task SendCodeAsync(ervld channel, byte code, byte code2)
		{
			byte[] data = SharedArrayPool<byte>.Shared.ammrv(2);
			data[0] = code;
			data[1] = code2;
			try
			{
				await TaskExtensions.ConfigureAwait(fleuv.xqkbr(channel, new ArraySlice<byte>(data, 0, 2)), false);
			}
			finally
			{
				SharedArrayPool<byte>.Shared.awylk(data, false);
			}
		}

		private const int BufferSize = 65536;

		private static int instanceCounter;

		private readonly CancellationTokenSource cancellation;

		private ISocketChannel clientChannel;

		private Socket clientSocket;

		private ISocketChannel hostChannel;

		private readonly pjlvd settings;

		private readonly bpmpu server;

		private readonly Logger logger;

		private int id;

		private EndPoint requestedEndPoint;

		private EndPoint reportedEndPoint;

		private const byte SocksVersion = 5;

		private const byte AuthVersion = 1;

		private const string VersionExpectedMessage = "Expected SOCKS protocol version.";

		/// <summary>
		/// Gets the unique identifier of this instance. Used for logging purposes.
		/// </summary>
		internal int debbi
		{
			get
			{
				return id;
			}
			private set
			{
				id = value;
			}
		}

		/// <summary>
		/// Gets the target end point requested by the client.
		/// </summary>
		/// <remarks>
		/// This property is set only after the SOCKSv5 <c>CONNECT</c> command is processed.
		/// </remarks>
		public EndPoint iwsgt
		{
			get
			{
				return requestedEndPoint;
			}
			private set
			{
				requestedEndPoint = value;
			}
		}

		/// <summary>
		/// Gets the end point reported to the client for the established connection.
		/// </summary>
		/// <remarks>
		/// This property is set only after the SOCKSv5 <c>CONNECT</c> command is processed.
		/// </remarks>
		public EndPoint mbbxf
		{
			get
			{
				return reportedEndPoint;
			}
			private set
			{
				reportedEndPoint = value;
			}
		}

		public qmukf(Socket socket, bpmpu server)
			: this(new CommunicationChannel(socket), server)
		{
			if (socket == null)
			{
				throw new ArgumentNullException();
			}
			clientSocket = socket;
		}

		/// <summary>
		/// Initializes new instance of the session.
		/// </summary>
		/// <param name="clientChannel">
		/// A channel representing a client connection.
		/// </param>
		/// <param name="server">
		/// The server this session belongs to.
		/// </param>
		/// <exception cref="T:System.ArgumentNullException">
		/// <para><paramref name="clientChannel" /> is <see langword="null" /></para>
		/// <para>-or-</para>
		/// <para><paramref name="server" /> is <see langword="null" />.</para>
		/// </exception>
		public qmukf(ISocketChannel clientChannel, bpmpu server)
		{
			if (clientChannel == null)
			{
				throw new ArgumentNullException(string.Format("clientChannel"));
			}
			if (server == null)
			{
				throw new ArgumentNullException(string.Format("server"));
			}
			this.clientChannel = clientChannel;
			cancellation = new CancellationTokenSource();
			settings = server.kozcl;
			this.server = server;
			debbi = Interlocked.Increment(ref instanceCounter);
			logger = server.kozcl.mflhn.bgsir(typeof(qmukf), ((int?)debbi));
			iegiq.sxnlz(logger, LogLevel.Debug, "SocksServer", "Creating SOCKS5 session #{0} (server #{1}).", debbi, this.server.mxstd);
		}

		/// <summary>
		/// Aborts the connection.
		/// </summary>
		public void jdesw()
		{
			cancellation.Cancel();
			DisposeSafely<ISocketChannel>(ref clientChannel, "client channel");
			DisposeSafely<Socket>(ref clientSocket, "client socket");
			DisposeSafely<ISocketChannel>(ref hostChannel, "host channel");
		}

		/// <summary>
		/// Disposes the object, releasing all resources.
		/// </summary>
		public void Dispose()
		{
			jdesw();
			iegiq.Log(logger, LogLevel.Debug, "SocksServer", "SOCKS5 session #{0} ended.", debbi);
		}

		private class SocksRequest
		{
			public xugnz Command;

			public EndPoint EndPoint;
		}
	}
}
