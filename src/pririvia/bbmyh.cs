/*
 * Decorates another `ypqje` client hello handler so that the public ClientHelloReceived event can
 * also act on the parsed hello. When `iayst` is called, the inner handler runs first and
 * `info.quxhz` is passed to `info.mafmu`. Then, only if the owner has subscribers, the event is
 * raised. The handler's chosen certificates and protocol are written back into `info`.
 */
using Rebex;
using Rebex.Net;
using System;
namespace pririvia
{
	class bbmyh : ypqje
	{
		private readonly TlsServerSocket socket;
		private readonly IServerTlsInternal owner;
		private readonly ypqje inner;
		public bbmyh(TlsServerSocket socket, IServerTlsInternal owner, ypqje inner)
			{
				if(socket == null)
					{
						throw new System.ArgumentNullException("socket");
					}
				if(owner == null)
					{
						throw new System.ArgumentNullException("owner");
					}
				this.socket = socket;
				this.owner = owner;
				this.inner = inner;
			}
		void pririvia.ypqje.iayst(pririvia.kdwpx info)
			{
				if(info == null)
					{
						throw new System.ArgumentNullException("info");
					}
				// A null inner handler is allowed; the inner step and the `mafmu` call are then
				// skipped.
				if(inner != null)
					{
						inner.iayst(info);
						info.mafmu(info.quxhz);
					}
				if(owner.HasClientHelloReceivedSubscription)
					{
						try
							{
								owner.Logger.mqlaf(LogLevel.Debug, "TLS", "Raising ClientHelloReceived event.");
								TlsClientHelloReceivedEventArgs args = new TlsClientHelloReceivedEventArgs(socket, info);
								owner.OnClientHelloReceived(args);
								// Copies the handler's selections back so the rest of the
								// handshake uses them.
								info.quxhz = args.rqsuz;
								info.fhqpo = args.ApplicationProtocol;
								owner.Logger.mqlaf(LogLevel.Debug, "TLS", "Handler of the ClientHelloReceived event finished.");
							}
						catch(System.Exception ex)
							{
								// The failure is logged at Error level, and the bare rethrow keeps
								// the original stack so the caller still sees the handler's
								// exception.
								owner.Logger.mqlaf(LogLevel.Error, "TLS", StringUtil.Format("ClientHelloReceived event handler throws exception: {0}", ex));
								throw;
							}
					}
			}
	}
}
