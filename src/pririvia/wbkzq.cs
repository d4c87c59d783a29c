using System;
using System.Threading.Tasks;
using Rebex.Net;

namespace pririvia
{
	/// <summary>
	/// Drives a TLS 1.3 handshake over a dataflow channel and watches the connection afterwards.
	/// </summary>
	internal interface wbkzq : ytzxs, IDisposable
	{
		Task<HandshakeStateId> vkoli();

		Task<Tls13Result<TlsVersion>> rosku(jlhvt handshakeSettings);

		Task gemde(Tls13Result<qoeut> received, DataflowContext policy);

		Task byetq();

		string eypgn { get; set; }

		Task otqgi { get; }
	}
}
