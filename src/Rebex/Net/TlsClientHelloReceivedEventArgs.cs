/*
 * Wraps the parsed client hello data `kdwpx` so a ClientHelloReceived handler can see the
 * requested server name and the advertised application protocols, and can pick the server
 * certificates and application protocol to use. The constructor seeds both choices from `info`.
 * After the handler returns, `bbmyh` reads `rqsuz` and `ApplicationProtocol` back into `info`.
 * Everything else is read straight from `info` on each call.
 */
using pririvia;
using pririvia;
using pririvia;
using pririvia;
using pririvia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Permissions;
namespace Rebex.Net
{
	public class TlsClientHelloReceivedEventArgs : EventArgs
	{
		private readonly kdwpx info;
		private Rebex.Security.Certificates.CertificateChain[] serverCertificates;
		private string applicationProtocol;
		private TlsServerSocket socket;
		internal Rebex.Security.Certificates.CertificateChain[] rqsuz
			{
				get
					{
						return this.serverCertificates;
					}
			}
		public TlsServerSocket Socket
			{
				get
					{
						return this.socket;
					}
				private set
					{
						this.socket = value;
					}
			}
		public string ServerName
			{
				get
					{
						return this.info.lnhkk;
					}
			}
		public System.Collections.Generic.IEnumerable<Rebex.Security.Certificates.CertificateChain> GetServerCertificates()
			{
				System.Collections.Generic.IEnumerable<Rebex.Security.Certificates.CertificateChain> result;
				// A non-empty selection is returned as a cloned array, so a caller that modifies
				// the result does not change the stored chain list; an empty one yields the shared
				// `TlsParameters.akzxk` value instead.
				if(!(this.rqsuz.Length == 0))
					{
						result = (Rebex.Security.Certificates.CertificateChain[]) this.rqsuz.Clone();
					}
				else
					{
						result = TlsParameters.akzxk;
					}
				return result;
			}
		public void SetServerCertificates(params Rebex.Security.Certificates.CertificateChain[] serverCertificates)
			{
				if(serverCertificates == null)
					{
						throw new System.ArgumentNullException("serverCertificates");
					}
				// When `info.wjkfd` is set, `TlsParameters.lthtu` validates the chains and reports
				// any failure as an ArgumentException naming `serverCertificates`, and the array
				// is cloned so later edits by the caller have no effect; otherwise the caller's
				// array is stored as given.
				if(this.info.wjkfd)
					{
						TlsParameters.lthtu(serverCertificates, message => new System.ArgumentException(message, "serverCertificates"));
					}
				if(this.info.wjkfd)
					{
						this.serverCertificates = (Rebex.Security.Certificates.CertificateChain[]) serverCertificates.Clone();
					}
				else
					{
						this.serverCertificates = serverCertificates;
					}
			}
		public string ApplicationProtocol
			{
				get
					{
						return this.applicationProtocol;
					}
				set
					{
						// Null is always accepted and clears the choice. Any other value must
						// equal one of the client's advertised protocols ordinally, so "H2" is
						// rejected when the client offered "h2".
						if(value != null)
							{
								if(!System.Linq.Enumerable.Any<string>(this.info.nqiwc, protocol => string.Equals(protocol, value, System.StringComparison.Ordinal)))
									{
										throw ExceptionHelper.InternalAddArgumentOutOfRangeExceptionWithMessageAndParamName("value", value, "Given application protocol was not advertised by the client.");
									}
							}
						this.applicationProtocol = value;
					}
			}
		public System.Collections.Generic.IEnumerable<string> GetApplicationProtocols()
			{
				System.Collections.Generic.IEnumerable<string> result;
				// Copies the advertised list into a fresh array; if the client advertised none,
				// the shared `TlsParameters.wmjsi` value is returned.
				if(!this.info.nqiwc.IsEmpty)
					{
						result = System.Linq.Enumerable.ToArray<string>(this.info.nqiwc);
					}
				else
					{
						result = TlsParameters.wmjsi;
					}
				return result;
			}
		internal TlsClientHelloReceivedEventArgs(TlsServerSocket socket, kdwpx info)
			{
				if(socket == null)
					{
						throw new System.ArgumentNullException("socket");
					}
				if(info == null)
					{
						throw new System.ArgumentNullException("info");
					}
				this.Socket = socket;
				this.info = info;
				// Starts from the certificates and protocol already chosen in `info`, so a handler
				// that changes nothing leaves them as they were.
				this.serverCertificates = info.thzvt.ToArray() ?? TlsParameters.akzxk;
				this.applicationProtocol = info.fhqpo;
			}
	}
}
