/*
 * Static helpers that network sessions use to prepare socket factories, inspect sockets and
 * endpoints, resolve host names and sort exceptions. Name resolution first tries the host as a
 * literal address through arexg.nluhw and then falls back to arexg.dwymh. It puts IPv4 results
 * before IPv6 and wraps any failure in a ProxySocketException. The disconnect and timeout checks
 * read socket error codes through arexg.ioueq. A TLS upgrade tries the custom stream callback in
 * SslSettings first and builds a TlsSocket only when no callback is set; that socket is closed if
 * negotiation throws.
 */
using System;
using System.Collections.Generic;
using Rebex.Net;
using System.Net.Sockets;
using System.Net;
using Rebex.Security.Certificates;
using Rebex;

namespace pririvia
{
	/// <summary>
	/// Helper class.
	/// </summary>
	static class NetUtil
	{
		/// <summary>
		/// Never changes the caller's factory. A null factory gets a new Proxy, and a Proxy is
		/// cloned before the writer is set. Any other factory comes back as it is, without the log
		/// writer.
		/// </summary>
		public static ISocketFactory WithLogWriter(ISocketFactory f, ILogWriter logWriter)
		{
			// if f is null then create Proxy as default
			if (f == null)
			{
				var pr1 = new Rebex.Net.Proxy();
				pr1.LogWriter = logWriter;

				// return new instance
				return pr1;
			}

			// if f is Proxy then make copy and set LogWriter
			var pr2 = f as Rebex.Net.Proxy;
			if (pr2 != null)
			{
				// The clone keeps this log writer off the Proxy the caller still holds.
				pr2 = pr2.Clone();
				pr2.LogWriter = logWriter;

				// return new instance
				return pr2;
			}

			// custom ISocketFactory - as it is
			return f;
		}

		/// <summary>
		/// Returns connection state of given socket.
		/// </summary>
		/// <param name="socket">Socket.</param>
		/// <returns>Connection state.</returns>
		public static SocketState GetSocketState(ISocket socket)
		{
			var socketExt = socket as ISocketExt;
			// Sockets without ISocketExt can only give a two-state answer from Connected.
			if (socketExt != null)
			{
				// extended state
				return socketExt.GetConnectionState();
			}

			// basic connection state
			return socket.Connected ? SocketState.Connected : SocketState.NotConnected;
		}

		/// <summary>
		/// Returns string host name of given endpoint.
		/// </summary>
		/// <param name="endPoint">Endpoint.</param>
		/// <returns>Host name.</returns>
		public static string GetEndPointHostName(EndPoint endPoint)
		{
			// IP address
			var ep1 = endPoint as IPEndPoint;
			if (ep1 != null)
			{
				// An IPEndPoint with no address gives null rather than throwing.
				if (ep1.Address == null) return null;
				return ep1.Address.ToString();
			}

			// DNS name
			var ep2 = endPoint as DnsEndPoint;
			if (ep2 != null)
			{
				return ep2.Host;
			}

			// Any other EndPoint type, and a null endpoint, gives null.
			return null;
		}

		/// <summary>
		/// Returns IP address of the endpoint, or NULL if it is DnsEndPoint.
		/// </summary>
		/// <param name="endPoint">The endpoint to look up.</param>
		/// <returns>The IP address of the endpoint, or NULL if it is DnsEndPoint.</returns>
		public static IPAddress GetEndPointIPAddress(EndPoint endPoint)
		{
			var epip = endPoint as IPEndPoint;
			// Null comes back for every non-IPEndPoint, including null input, not only for
			// DnsEndPoint.
			if (epip == null) return null;
			return epip.Address;
		}

		/// <summary>
		/// Builds a new list with all IPv4 entries first, then all IPv6 entries, each group in
		/// AddressList order, and drops other families. For example [v6 A, v4 B, v6 C] becomes [B,
		/// A, C].
		/// </summary>
		private static IList<IPAddress> ResolveHostAddresses(IPHostEntry he)
		{
			var localAddresses = new List<IPAddress>();

			// IPv4
			for (int i = 0; i < he.AddressList.Length; i++)
			{
				var ip = he.AddressList[i];

				if (ip.AddressFamily != AddressFamily.InterNetwork)
				{
					continue;
				}

				localAddresses.Add(ip);
			}

			// IPv6
			for (int i = 0; i < he.AddressList.Length; i++)
			{
				var ip = he.AddressList[i];

				if (ip.AddressFamily != AddressFamily.InterNetworkV6)
				{
					continue;
				}

				localAddresses.Add(ip);
			}

			return localAddresses;
		}

		public static IList<IPAddress> ResolveHostAddresses(string host, int port)
		{
			// resolve host as ip address
			var epTcpSpecific = arexg.nluhw(host, port);
			// A host that parses as an address gives a one-element array with no name lookup.
			if (epTcpSpecific != null)
			{
				return new IPAddress[] { epTcpSpecific.Address };
			}

			try
			{
				// resolve host as hostname
				var localResolvedEntry = arexg.dwymh(host);

				var ips = ResolveHostAddresses(localResolvedEntry);
				// An empty result is turned into an exception, so the catch below reports it like
				// any other lookup failure.
				if (ips.Count == 0) throw new SocketException(11001);
				return ips;
			}
			catch (Exception ex)
			{
				// Every failure, including the one thrown above, is wrapped with status
				// NameResolutionFailure and keeps the original as the inner exception.
				throw new ProxySocketException("Unable to resolve host name: " + ex.Message, ProxySocketExceptionStatus.NameResolutionFailure, ex);
			}
		}

		public static bool IsSocketDefinitivelyDisconnected(Exception ex)
		{
			// on exception check connection state
			var socketEx = ex as SocketException;
			// Null and non-socket exceptions get code 0, which matches none of the codes below, so
			// they count as not disconnected.
			int errorCode = socketEx == null ? 0 : arexg.ioueq(socketEx);

			// Connection aborted / Connection reset by peer / Not a socket
			return errorCode == 10053 || errorCode == 10054 || errorCode == 10038;
		}

		/// <summary>
		/// Walks the whole InnerException chain, so a timeout wrapped in other exceptions still
		/// counts.
		/// </summary>
		public static bool IsNetworkTimeout(Exception exception)
		{
			// timeout detected
			for (Exception e = exception; e != null; e = e.InnerException)
			{
				if (e is System.TimeoutException) return true;

				var nse = e as NetworkSessionException;
				if (nse != null && nse.Status == NetworkSessionExceptionStatus.Timeout) return true;

				// WSAETIMEDOUT is an expected timeout for connection start,
				// can be produced on any type of connection with timeout set (Tcp, Proxy, SSH...etc)
				var se = e as System.Net.Sockets.SocketException;
				if (se != null && arexg.ioueq(se) == 10060)
				{
					// A connection attempt failed because the connected party did not properly
					// respond after a period of time, or established connection failed because
					// connected host has failed to respond
					return true;
				}
			}

			return false;
		}

		public static ISocket UpgradeToSslConnection(NetworkSession session, SslSettings settings, int timeout, ISocket socket, TlsParameters sslParams)
		{
			session.llhqg(LogLevel.Debug, "Info", "Upgrading connection to {0}.", new object[] { sslParams.anojy() });

			// resolve custom upgrade option
			var customStream = UpgradeToSslUsingCustomSslStreamFactory(session, settings, socket, sslParams);
			// When a custom factory is configured, its socket is returned and the TlsSocket path
			// below is skipped.
			if (customStream != null) return customStream;

			_ = caubj.bleeq;
			TlsSocket secureSocket = TlsSocket.FromClientSocket(socket, settings.rpvcl);
			// Parameters, timeout and log writer are all set before Negotiate is called.
			secureSocket.Parameters = sslParams;

			// set parameters
			secureSocket.Timeout = timeout;
			secureSocket.LogWriter = session.ypmji;

			// connect
			try
			{
				secureSocket.Negotiate();
			}
			catch
			{
				// Closes the socket on any failure so no half-upgraded socket stays open, then
				// rethrows the original exception unchanged.
				secureSocket.Close();
				throw;
			}

			session.llhqg(LogLevel.Debug, "Info", "Connection upgraded to {0}.", new object[] { TlsCipher.ilabt(secureSocket.Cipher.Protocol) });

			return secureSocket;
		}

		public static ISocket UpgradeToSslUsingCustomSslStreamFactory(object oSession, SslSettings settings, ISocket socket, TlsParameters sslParams)
		{
			var cb = settings.bhsbl;
			// Null means no custom factory is set, and the caller goes on to build its own
			// TlsSocket.
			if (cb == null) return null;

			// retrieve socket stream
			var m = socket as zvoxc;
			// The custom path needs a zvoxc socket; any other socket type, or a set IsEmpty flag,
			// throws InvalidOperationException.
			if (m == null || m.opbnk.IsEmpty)
			{
				throw new InvalidOperationException("Unable to acquire transport stream.");
			}

			// The stream owns the socket that GetValue returns, so closing the stream closes it too,
			// and reads and writes use the original socket's timeout.
			var ns = new NetworkStream(m.opbnk.GetValue(), true)
				{
					ReadTimeout = socket.Timeout,
					WriteTimeout = socket.Timeout,
				};

			// upgrade to ssl stream
			var ss = cb(oSession, sslParams, ns);
			// A callback that returns null counts as failure; it does not fall back to TlsSocket.
			if (ss == null) { throw new InvalidOperationException("Unable to acquire custom secure transport stream."); }

			// The wrapped socket keeps the original local and remote endpoints.
			return new mtqxr(new vrjgy(ss), socket.LocalEndPoint, socket.RemoteEndPoint);
		}
	}
}
