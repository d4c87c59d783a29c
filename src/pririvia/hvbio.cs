using System.Net;

namespace pririvia
{
	/// <summary>
	/// A connection the SOCKS5 server made or accepted for a client.
	/// </summary>
	internal class hvbio
	{
		private readonly ISocketChannel channel;

		private readonly EndPoint localEndPoint;

		private readonly EndPoint remoteEndPoint;

		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		/// <param name="channel">The channel of the connection.</param>
		/// <param name="localEndPoint">The server's end of the connection, reported to the client.</param>
		/// <param name="remoteEndPoint">The other end of the connection.</param>
		public hvbio(ISocketChannel channel, EndPoint localEndPoint, EndPoint remoteEndPoint)
		{
			this.channel = channel;
			this.localEndPoint = localEndPoint;
			this.remoteEndPoint = remoteEndPoint;
		}

		/// <summary>
		/// Gets the channel of the connection.
		/// </summary>
		public ISocketChannel vysjp
		{
			get { return this.channel; }
		}

		/// <summary>
		/// Gets the server's end of the connection.
		/// </summary>
		public EndPoint sifdv
		{
			get { return this.localEndPoint; }
		}

		/// <summary>
		/// Gets the other end of the connection.
		/// </summary>
		public EndPoint kjwqb
		{
			get { return this.remoteEndPoint; }
		}
	}
}
