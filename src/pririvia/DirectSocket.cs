/*
 * Resolves a target endpoint to an IP address, either synchronously or awaited. It then opens a
 * TCP listener on the local address of an existing proxy socket and returns the bound endpoint.
 * Finishing the bind accepts one connection, closes the listener and passes the accepted socket to
 * uhuzx. Both mzijr and gseca take the listener out of the field under the ggznd lock; mzijr
 * does so only after the accept, so gseca can still close a listener that is waiting.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Rebex;
using Rebex.Net;

namespace pririvia
{
	// Proxy TCP listen socket.

	internal class DirectSocket : shulg
	{
		// -----------------------------------------------------------------
		// PROPERTIES
		// -----------------------------------------------------------------

		// Sets/Gets Buffer size to use for sending data.
		// null to use default (based on operating system).
		public int? SendBufferSize
		{
			// A null value leaves the operating system default in place. It is applied only when
			// qdxel creates the listener and ArgumentChecks.juqah is false.
			get { return banrh; }
			set { banrh = value; }
		}

		// Sets/Gets Buffer size to use for receiving data.
		// null to use default (based on operating system).
		public int? ReceiveBufferSize
		{
			get { return hofbg; }
			set { hofbg = value; }
		}

		// -----------------------------------------------------------------
		// METHODS
		// -----------------------------------------------------------------

		// Process endpoint argument.

		public override EndPoint iffnd(EndPoint endpoint)
		{
			// An IPEndPoint is used as given and a DnsEndPoint is resolved; any other endpoint
			// type raises UnclassifiableError.
			IPEndPoint ip = endpoint as IPEndPoint;
			if (ip == null)
			{
				DnsEndPoint dns = endpoint as DnsEndPoint;
				if (dns == null)
					throw new ProxySocketException(
						"Unsupported endpoint.",
						ProxySocketExceptionStatus.UnclassifiableError);

				ip = drwxx(dns.Host, dns.Port, ProxySocketExceptionStatus.NameResolutionFailure);
			}

			stsnm(ip);
			return ip;
		}

		// Process endpoint argument asynchronously.

		public async Task<EndPoint> ConnectAsync(EndPoint endpoint)
		{
			IPEndPoint ip = endpoint as IPEndPoint;
			if (ip == null)
			{
				DnsEndPoint dns = endpoint as DnsEndPoint;
				if (dns == null)
					throw new ProxySocketException(
						"Unsupported endpoint.",
						ProxySocketExceptionStatus.UnclassifiableError);

				// This mirrors iffnd, but both the name resolution and the follow-up step are
				// awaited.
				ip = await TaskExtensions.ConfigureAwait(qugbk(dns.Host, dns.Port, ProxySocketExceptionStatus.NameResolutionFailure), false);
			}

			await TaskExtensions.ConfigureAwait(fedsr(ip), false);
			return ip;
		}

		// Process bind argument.

		public override EndPoint qdxel(ProxySocket request_cache)
		{
			// The cast throws if the socket's local endpoint is not an IPEndPoint.
			var http = (IPEndPoint)request_cache.LocalEndPoint;

			// The lock orders this write against the take-and-clear steps in mzijr and gseca.
			lock (ggznd)
			{
				listenSocket = new Socket(http.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
			}

			if (!ArgumentChecks.juqah)
			{
				// set buffers
				if (hofbg != null)
					listenSocket.ReceiveBufferSize = hofbg.Value;
				if (banrh != null)
					listenSocket.SendBufferSize = banrh.Value;
			}

			// set timeouts
			listenSocket.SendTimeout = emkbc;
			listenSocket.ReceiveTimeout = emkbc;

			// set NoDelay - disable the Nagle algorithm
			// this fixes bad performance issue with small transfers (around 400ms delay per transfer)
			listenSocket.NoDelay = true;

			// bind the port
			liiqv.rvouh(listenSocket, http.Address);
			// A backlog of 0 suffices because only one connection is ever accepted.
			listenSocket.Listen(0);

			// return local listening endpoint
			http = (IPEndPoint)listenSocket.LocalEndPoint;

			return http;
		}

		// Finish bind.

		public override EndPoint mzijr()
		{
			Socket listen_socket;

			lock (ggznd)
			{
				listen_socket = listenSocket;
				// The field stays set during the accept so that gseca can still close the listener.
			}

			if (listen_socket == null)
				throw new InvalidOperationException("Operation is not allowed in the current state.");

			// Accept blocks until a peer connects, and then the listener is no longer needed.
			Socket accept_socket;
			try
			{
				accept_socket = listen_socket.Accept();
			}
			finally
			{
				lock (ggznd)
				{
					if (listenSocket == listen_socket)
						listenSocket = null;
				}
				listen_socket.Close();
			}
			var accept_cache = new SocketAdapter(accept_socket);
			uhuzx(accept_cache);

			return accept_socket.RemoteEndPoint;
		}

		// Close the socket.

		public override void gseca()
		{
			base.gseca();

			Socket listen_socket;

			lock (ggznd)
			{
				listen_socket = listenSocket;
				listenSocket = null;
			}

			// The value is null if mzijr already took the listener or qdxel never ran.
			if (listen_socket != null)
				listen_socket.Close();
		}

		// -----------------------------------------------------------------
		// MEMBERS
		// -----------------------------------------------------------------

		// listen socket
		Socket listenSocket = null;

	}

}
