/*
 * The connection behind a ProxySocket. A subclass chooses how an endpoint is reached (iffnd) and
 * how a listening socket is bound and accepted (qdxel, mzijr); this base resolves host names,
 * opens the TCP connection with the buffer sizes and timeout it was given, and keeps the connected
 * socket until it is closed (gseca) or handed out (DetachSocket).
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Rebex.Net;

namespace pririvia
{
	internal abstract class shulg
	{
		/// <summary>
		/// Guards the sockets that subclasses create and take away on other threads.
		/// </summary>
		protected readonly object ggznd = new object();

		/// <summary>
		/// Send buffer size; null keeps the system default.
		/// </summary>
		internal int? banrh;

		/// <summary>
		/// Receive buffer size; null keeps the system default.
		/// </summary>
		internal int? hofbg;

		/// <summary>
		/// Timeout in milliseconds for connecting, sending and receiving; zero or less waits without limit.
		/// </summary>
		internal int emkbc;

		private ISocket connection;
		private bool detached;

		/// <summary>
		/// Gets the connected socket, or null before a connection exists.
		/// </summary>
		internal ISocket Connection
		{
			get { return this.connection; }
		}

		/// <summary>
		/// Connects to the endpoint and returns the endpoint actually reached.
		/// </summary>
		public abstract EndPoint iffnd(EndPoint endpoint);

		/// <summary>
		/// Starts listening for one connection beside the given control connection and returns the listening endpoint.
		/// </summary>
		public abstract EndPoint qdxel(ProxySocket controlSocket);

		/// <summary>
		/// Accepts the connection announced by qdxel and returns the peer's endpoint.
		/// </summary>
		public abstract EndPoint mzijr();

		/// <summary>
		/// Closes the connection unless it has been handed out by DetachSocket.
		/// </summary>
		public virtual void gseca()
		{
			ISocket socket;
			lock (this.ggznd)
			{
				socket = this.detached ? null : this.connection;
				this.connection = null;
			}
			if (socket != null)
			{
				socket.Close();
			}
		}

		/// <summary>
		/// Hands the connected socket out; closing this object no longer closes it.
		/// </summary>
		public ISocket DetachSocket()
		{
			lock (this.ggznd)
			{
				if (this.connection == null)
				{
					throw new InvalidOperationException("Socket is not connected.");
				}
				this.detached = true;
				return this.connection;
			}
		}

		/// <summary>
		/// Keeps the socket as this object's connection.
		/// </summary>
		protected void uhuzx(ISocket socket)
		{
			lock (this.ggznd)
			{
				this.connection = socket;
				this.detached = false;
			}
		}

		/// <summary>
		/// Resolves the host, IPv4 addresses first; a failure is reported with the given status.
		/// </summary>
		protected IPEndPoint drwxx(string host, int port, ProxySocketExceptionStatus status)
		{
			IPEndPoint literal = arexg.nluhw(host, port);
			if (literal != null)
			{
				return literal;
			}
			try
			{
				return PickAddress(arexg.dwymh(host).AddressList, port);
			}
			catch (Exception ex)
			{
				throw new ProxySocketException("Unable to resolve host name: " + ex.Message, status, ex);
			}
		}

		/// <summary>
		/// Resolves the host like drwxx, without blocking.
		/// </summary>
		protected async Task<IPEndPoint> qugbk(string host, int port, ProxySocketExceptionStatus status)
		{
			IPEndPoint literal = arexg.nluhw(host, port);
			if (literal != null)
			{
				return literal;
			}
			try
			{
				return PickAddress(await Dns.GetHostAddressesAsync(host).ConfigureAwait(false), port);
			}
			catch (Exception ex)
			{
				throw new ProxySocketException("Unable to resolve host name: " + ex.Message, status, ex);
			}
		}

		private static IPEndPoint PickAddress(IList<IPAddress> addresses, int port)
		{
			IPAddress found = null;
			foreach (IPAddress address in addresses)
			{
				if (address.AddressFamily == AddressFamily.InterNetwork)
				{
					found = address;
					break;
				}
				if (found == null && address.AddressFamily == AddressFamily.InterNetworkV6)
				{
					found = address;
				}
			}
			if (found == null)
			{
				throw new SocketException((int)SocketError.HostNotFound);
			}
			return new IPEndPoint(found, port);
		}

		/// <summary>
		/// Opens the TCP connection to the address.
		/// </summary>
		protected void stsnm(IPEndPoint endPoint)
		{
			this.fedsr(endPoint).WaitAndUnwrap();
		}

		/// <summary>
		/// Opens the TCP connection to the address without blocking; the timeout limits the attempt.
		/// </summary>
		protected async Task fedsr(IPEndPoint endPoint)
		{
			Socket socket = new Socket(endPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
			try
			{
				if (!ArgumentChecks.juqah)
				{
					if (this.hofbg != null)
						socket.ReceiveBufferSize = this.hofbg.Value;
					if (this.banrh != null)
						socket.SendBufferSize = this.banrh.Value;
				}
				socket.NoDelay = true;
				await socket.ConnectAsync(endPoint).TimeoutAfter(TimeSpan.FromMilliseconds(this.emkbc)).ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				socket.Close();
				if (ex is TimeoutException)
				{
					throw new ProxySocketException(StringUtil.Format("Connection to {0} timed out.", endPoint), ProxySocketExceptionStatus.Timeout, ex);
				}
				if (ex is SocketException)
				{
					throw new ProxySocketException(StringUtil.Format("Unable to connect to {0}: {1}", endPoint, ex.Message), ProxySocketExceptionStatus.ConnectFailure, ex);
				}
				throw;
			}
			SocketAdapter adapter = new SocketAdapter(socket);
			adapter.Timeout = this.emkbc;
			this.uhuzx(adapter);
		}
	}
}
