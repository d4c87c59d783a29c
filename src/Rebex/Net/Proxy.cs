using System.Net;
using pririvia;

namespace Rebex.Net
{
	/// <summary>
	/// Creates the sockets of a session, connecting either directly or through a proxy.
	/// </summary>
	public class Proxy : ISocketFactory
	{
		private ProxyType proxyType;
		private ILogWriter logWriter;

		/// <summary>
		/// Creates a factory of direct connections.
		/// </summary>
		public Proxy()
		{
			this.proxyType = ProxyType.None;
		}

		/// <summary>
		/// Gets or sets how the remote host is reached.
		/// </summary>
		public ProxyType ProxyType
		{
			get { return this.proxyType; }
			set { this.proxyType = value; }
		}

		/// <summary>
		/// Gets or sets the log writer of the sockets this factory creates.
		/// </summary>
		public ILogWriter LogWriter
		{
			get { return this.logWriter; }
			set { this.logWriter = value; }
		}

		/// <summary>
		/// Returns a copy of this factory.
		/// </summary>
		public Proxy Clone()
		{
			return (Proxy)this.MemberwiseClone();
		}

		/// <summary>
		/// Creates an unconnected socket that connects the way this factory says.
		/// </summary>
		public ISocket CreateSocket()
		{
			return new ProxySocket(this);
		}

		/// <summary>
		/// Creates the connection that reaches the endpoint the way <see cref="ProxyType"/> says.
		/// </summary>
		internal shulg Create(int timeout, EndPoint endPoint)
		{
			Logger log = new Logger(typeof(Proxy));
			log.Writer = this.logWriter;
			log.Log(LogLevel.Debug, "Proxy", "Connecting to {0} directly.", endPoint);
			return new DirectSocket { emkbc = timeout };
		}
	}
}
