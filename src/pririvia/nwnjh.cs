using System.Threading.Tasks;
using Rebex.Net;

namespace pririvia
{
	/// <summary>
	/// A TLS 1.3 channel: negotiates over the channel below it, then carries application data.
	/// </summary>
	internal interface nwnjh : ISocketChannel, iiwgt, vmgjl
	{
		int wektl { get; }

		Task<Tls13Result<TlsVersion>> gtfza(jlhvt negotiation);

		Task ukftg();
	}
}
