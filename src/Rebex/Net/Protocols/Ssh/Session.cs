using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Rebex.Net.Protocols.Ssh.Packets;
using NegotiationResult = HttpLib.NegotiationResult;

namespace Rebex.Net.Protocols.Ssh
{
	/// <summary>
	/// The session an SSH connection protocol runs over: it negotiates values with the peer, opens
	/// channels and carries out forwardings.
	/// </summary>
	internal abstract class Session
	{
		/// <summary>
		/// Negotiates one value from the client's and the server's proposals.
		/// </summary>
		public abstract NegotiationResult Negotiate(string clientValue, string serverValue, out string negotiatedValue);

		/// <summary>
		/// Opens a channel of the given type under the given number.
		/// </summary>
		public abstract Task<SshOpenOrForwardResult<SSH_OPEN_RESULT, NegotiationResult>> OpenAsync(string type, int channelNumber);

		/// <summary>
		/// Forwards a connection to the given host and port.
		/// </summary>
		public abstract bool DoDirectForward(string host, int port);

		/// <summary>
		/// Forwards a connection accepted on a local socket; gives the local port.
		/// </summary>
		public abstract bool DoLocalForward(Socket so, out int localport);

		/// <summary>
		/// Asks the peer to forward connections made to the given address and port.
		/// </summary>
		public abstract void DoRemoteForward(EndPoint rqaddr, int rqport);

		/// <summary>
		/// Serves a SOCKS request on a socket accepted on the given local port.
		/// </summary>
		public abstract SocksResult DoSocks(Socket so, int localport);

		/// <summary>
		/// Returns the handlers of the forwardings in place.
		/// </summary>
		public abstract object GetForwardingHandlers();
	}
}
