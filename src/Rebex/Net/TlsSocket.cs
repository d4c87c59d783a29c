using System;

namespace Rebex.Net
{
	/// <summary>
	/// Base of the TLS/SSL client and server sockets.
	/// </summary>
	public abstract class TlsSocket
	{
		private TlsParameters parameters;

		internal TlsSocket(ISocket socket, bool ownsSocket, SslMode mode)
		{
			if (socket == null)
			{
				throw new ArgumentNullException("socket");
			}
		}

		/// <summary>
		/// Gets or sets the TLS parameters of this socket.
		/// </summary>
		public TlsParameters Parameters
		{
			get
			{
				return this.GetParameters();
			}
			set
			{
				this.SetParameters(value);
			}
		}

		/// <summary>
		/// Gets the entity (client or server) this socket acts as.
		/// </summary>
		public TlsConnectionEnd Entity
		{
			get
			{
				return this.GetParameters().Entity;
			}
		}

		internal virtual void SetParameters(TlsParameters value)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			this.parameters = value;
		}

		internal virtual TlsParameters GetParameters()
		{
			return this.parameters;
		}
	}
}
