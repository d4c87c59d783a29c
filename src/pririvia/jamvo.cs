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
			Func<tzply<byte>, qonau.kcspd, prhbq, crlac<qonau.kcspd, flzud<DeserializeRecordResult>>> messageParsingAction,
			Func<flzud<DeserializeRecordResult>, DeserializeRecordResult, prhbq, crlac<DeserializeRecordResult, flzud<DeserializeRecordResult>>> messageOrderingAction,
			Func<DeserializeRecordResult, tujim<hzdzu>, prhbq, crlac<tujim<hzdzu>, flzud<hzdzu>>> messageSplittingAction,
			Func<hzdzu, nzyoa, crlac<nzyoa, flzud<rmjbh>>> handshakeProcessingAction,
			Func<rmjbh, vuavw.gunof, crlac<vuavw.gunof, flzud<rmjbh>>> handshakeFlightAction,
			Func<flzud<itgee>, VoidResult, prhbq, Task<crlac<VoidResult, flzud<itgee>>>> alertSendAction,
			Func<flzud<DeserializeRecordResult>, flzud<Tls13Alert>> forwardedMessageFactory,
			Func<flzud<Tls13Alert>, VoidResult, prhbq, Task<crlac<VoidResult, flzud<Tls13Alert>>>> forwardedMessageSendAction,
			Func<Tls13Alert, VoidResult, prhbq, crlac<VoidResult, flzud<itgee>>> forwardedMessageResponseAction,
			Func<rmjbh, VoidResult, prhbq, crlac<VoidResult, flzud<itgee>>> handshakeResponseAction,
			Func<DeserializeRecordResult, VoidResult, prhbq, crlac<VoidResult, flzud<itgee>>> handshakeMessageSendAction,
			Func<flzud<hzdzu>, VoidResult, prhbq, crlac<VoidResult, flzud<hzdzu>>> incomingRecordAction,
			Func<flzud<rmjbh>, VoidResult, prhbq, crlac<VoidResult, flzud<rmjbh>>> incomingHandshakeAction,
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

		public Func<tzply<byte>, qonau.kcspd, prhbq, crlac<qonau.kcspd, flzud<DeserializeRecordResult>>> wqojw { get; private set; }

		public Func<flzud<DeserializeRecordResult>, DeserializeRecordResult, prhbq, crlac<DeserializeRecordResult, flzud<DeserializeRecordResult>>> unlhc { get; private set; }

		public Func<DeserializeRecordResult, tujim<hzdzu>, prhbq, crlac<tujim<hzdzu>, flzud<hzdzu>>> xvffc { get; private set; }

		public Func<hzdzu, nzyoa, crlac<nzyoa, flzud<rmjbh>>> avadk { get; private set; }

		public Func<rmjbh, vuavw.gunof, crlac<vuavw.gunof, flzud<rmjbh>>> ospii { get; private set; }

		public Func<flzud<itgee>, VoidResult, prhbq, Task<crlac<VoidResult, flzud<itgee>>>> ffbwk { get; private set; }

		public Func<flzud<DeserializeRecordResult>, flzud<Tls13Alert>> hvaws { get; private set; }

		public Func<flzud<Tls13Alert>, VoidResult, prhbq, Task<crlac<VoidResult, flzud<Tls13Alert>>>> obtae { get; private set; }

		public Func<Tls13Alert, VoidResult, prhbq, crlac<VoidResult, flzud<itgee>>> xjuif { get; private set; }

		public Func<rmjbh, VoidResult, prhbq, crlac<VoidResult, flzud<itgee>>> xketa { get; private set; }

		public Func<DeserializeRecordResult, VoidResult, prhbq, crlac<VoidResult, flzud<itgee>>> keqxt { get; private set; }

		public Func<flzud<hzdzu>, VoidResult, prhbq, crlac<VoidResult, flzud<hzdzu>>> zgxau { get; private set; }

		public Func<flzud<rmjbh>, VoidResult, prhbq, crlac<VoidResult, flzud<rmjbh>>> cbkii { get; private set; }

		public mroem plhkx { get; private set; }
	}
}
