using System.Net;
using System.Threading;

namespace pririvia
{
	/// <summary>
	/// Opens a listening socket for a SOCKS5 BIND request; null refuses the request.
	/// </summary>
	internal delegate wtnrr nveia(EndPoint endPoint, CancellationToken cancellation);
}
