/*
 * STAND-IN. The connectors of the first commit, HttpSessionHttpConnector and vfdli (its
 * subclass that HttpRequestCreator makes), secure https connections through TlsSocket, whose
 * client side (TlsSocket.FromClientSocket, NegotiateAsync, Cipher, Session, GetChannelBinding,
 * ...) is not in the build until the TLS client joins (issue 16); the two files stay out until
 * then. This class does what they do for plain http and nothing more: it connects through the
 * default Proxy (nxrvr), wraps the socket in the same channels and keeps accepted credentials in
 * the creator's cache. An https URI gets NotSupportedException. When vfdli joins,
 * HttpRequestCreator.GetConnector makes a vfdli instead and this file goes.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using pririvia;

namespace Rebex.Net
{
	internal sealed class HttpPlainConnector : HttpSessionConnector
	{
		private readonly HttpRequestCreator creator;

		public HttpPlainConnector(string host, int port, bool secure, HttpRequestCreator creator)
			: base(new UriBuilder(secure ? Uri.UriSchemeHttps : Uri.UriSchemeHttp, host, port).Uri)
		{
			this.creator = creator;
		}

		protected override async Task<Tuple<njiub, gjvnh>> ConnectAsync()
		{
			if (this.EnableSSL)
			{
				throw new NotSupportedException("HTTPS needs the TLS client, which is not in this build yet.");
			}

			var endPoint = new DnsEndPoint(this.Hostname, this.Port);
			var ds = (nxrvr)new Proxy { LogWriter = this.LogWriter }.Create(this.Timeout, endPoint);
			if (this.creator.Settings.UseLargeBuffers)
			{
				ds.vkmqa = 4194304;
				ds.xhfpp = 4194304;
			}
			await ds.jlcmk(endPoint).ConfigureAwait(false);
			ISocket socket = ds.DetachSocket();
			socket.Timeout = this.Timeout;

			var connection = new ClientToServerChannel(new CommunicationChannel(((Rebex.Net.INetSocketProvider)socket).GetNetSocket()));
			return new Tuple<njiub, gjvnh>(connection, connection);
		}

		protected override void pmlzp(string userName, string password)
		{
			this.creator.svnzv.psnzv(this.Hostname, this.Port, this.EnableSSL, this.dkawo, this.yslok, userName, password);
		}

		protected override bool rphsp(out string userName, out string password)
		{
			return this.creator.svnzv.bpvuw(this.Hostname, this.Port, this.EnableSSL, this.dkawo, this.yslok, out userName, out password);
		}
	}
}
