using System;
using System.Threading.Tasks;

namespace pririvia
{
	/// <summary>
	/// The nodes of a connection's receive dataflow: reading, parsing and ordering records,
	/// splitting handshake messages, the handshake states, the flights, the alerts, and the
	/// responses they give.
	/// </summary>
	internal class jamvo
	{
		public jamvo(
			Logger log,
			Func<ftqrp, hfcod.klrzh, prhbq, Task<crlac<hfcod.klrzh, flzud<tzply<byte>>>>> readRecordAction,
			Func<tzply<byte>, qonau.kcspd, prhbq, crlac<qonau.kcspd, flzud<dvapn>>> messageParsingAction,
			Func<flzud<dvapn>, dvapn, prhbq, crlac<dvapn, flzud<dvapn>>> messageOrderingAction,
			Func<dvapn, tujim<hzdzu>, prhbq, crlac<tujim<hzdzu>, flzud<hzdzu>>> messageSplittingAction,
			Func<hzdzu, nzyoa, crlac<nzyoa, flzud<rmjbh>>> handshakeProcessingAction,
			Func<rmjbh, vuavw.gunof, crlac<vuavw.gunof, flzud<rmjbh>>> handshakeFlightAction,
			Func<flzud<itgee>, vyelb, prhbq, Task<crlac<vyelb, flzud<itgee>>>> alertSendAction,
			Func<flzud<dvapn>, flzud<xxazr>> forwardedMessageFactory,
			Func<flzud<xxazr>, vyelb, prhbq, Task<crlac<vyelb, flzud<xxazr>>>> forwardedMessageSendAction,
			Func<xxazr, vyelb, prhbq, crlac<vyelb, flzud<itgee>>> forwardedMessageResponseAction,
			Func<rmjbh, vyelb, prhbq, crlac<vyelb, flzud<itgee>>> handshakeResponseAction,
			Func<dvapn, vyelb, prhbq, crlac<vyelb, flzud<itgee>>> handshakeMessageSendAction,
			Func<flzud<hzdzu>, vyelb, prhbq, crlac<vyelb, flzud<hzdzu>>> incomingRecordAction,
			Func<flzud<rmjbh>, vyelb, prhbq, crlac<vyelb, flzud<rmjbh>>> incomingHandshakeAction,
			mroem processingResult)
		{
			this.zzpnr = log;
			this.nevxk = readRecordAction;
			this.wqojw = messageParsingAction;
			this.unlhc = messageOrderingAction;
			this.xvffc = messageSplittingAction;
			this.avadk = handshakeProcessingAction;
			this.ospii = handshakeFlightAction;
			this.ffbwk = alertSendAction;
			this.hvaws = forwardedMessageFactory;
			this.obtae = forwardedMessageSendAction;
			this.xjuif = forwardedMessageResponseAction;
			this.xketa = handshakeResponseAction;
			this.keqxt = handshakeMessageSendAction;
			this.zgxau = incomingRecordAction;
			this.cbkii = incomingHandshakeAction;
			this.plhkx = processingResult;
		}

		public Logger zzpnr { get; private set; }

		public Func<ftqrp, hfcod.klrzh, prhbq, Task<crlac<hfcod.klrzh, flzud<tzply<byte>>>>> nevxk { get; private set; }

		public Func<tzply<byte>, qonau.kcspd, prhbq, crlac<qonau.kcspd, flzud<dvapn>>> wqojw { get; private set; }

		public Func<flzud<dvapn>, dvapn, prhbq, crlac<dvapn, flzud<dvapn>>> unlhc { get; private set; }

		public Func<dvapn, tujim<hzdzu>, prhbq, crlac<tujim<hzdzu>, flzud<hzdzu>>> xvffc { get; private set; }

		public Func<hzdzu, nzyoa, crlac<nzyoa, flzud<rmjbh>>> avadk { get; private set; }

		public Func<rmjbh, vuavw.gunof, crlac<vuavw.gunof, flzud<rmjbh>>> ospii { get; private set; }

		public Func<flzud<itgee>, vyelb, prhbq, Task<crlac<vyelb, flzud<itgee>>>> ffbwk { get; private set; }

		public Func<flzud<dvapn>, flzud<xxazr>> hvaws { get; private set; }

		public Func<flzud<xxazr>, vyelb, prhbq, Task<crlac<vyelb, flzud<xxazr>>>> obtae { get; private set; }

		public Func<xxazr, vyelb, prhbq, crlac<vyelb, flzud<itgee>>> xjuif { get; private set; }

		public Func<rmjbh, vyelb, prhbq, crlac<vyelb, flzud<itgee>>> xketa { get; private set; }

		public Func<dvapn, vyelb, prhbq, crlac<vyelb, flzud<itgee>>> keqxt { get; private set; }

		public Func<flzud<hzdzu>, vyelb, prhbq, crlac<vyelb, flzud<hzdzu>>> zgxau { get; private set; }

		public Func<flzud<rmjbh>, vyelb, prhbq, crlac<vyelb, flzud<rmjbh>>> cbkii { get; private set; }

		public mroem plhkx { get; private set; }
	}
}
