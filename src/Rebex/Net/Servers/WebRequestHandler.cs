using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Rebex.Net.Servers
{
	/// <summary>
	/// Answers a request received by a web server.
	/// </summary>
	/// <param name="request">The request, with its content when it has a body.</param>
	/// <param name="cancellation">Cancelled when the server stops.</param>
	/// <returns>The response to send; null sends "404 Not Found".</returns>
	internal delegate Task<HttpResponseMessage> WebRequestHandler(HttpRequestMessage request, CancellationToken cancellation);
}
