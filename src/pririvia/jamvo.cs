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
			Func<ftqrp, hfcod.klrzh, DataflowContext, Task<StepResult<hfcod.klrzh, flzud<tzply<byte>>>>> readRecordAction,
			Func<tzply<byte>, qonau.kcspd, DataflowContext, StepResult<qonau.kcspd, flzud<DeserializeRecordResult>>> messageParsingAction,
			Func<flzud<DeserializeRecordResult>, DeserializeRecordResult, DataflowContext, StepResult<DeserializeRecordResult, flzud<DeserializeRecordResult>>> messageOrderingAction,
			Func<DeserializeRecordResult, tujim<Tls13HandshakeMessage>, DataflowContext, StepResult<tujim<Tls13HandshakeMessage>, flzud<Tls13HandshakeMessage>>> messageSplittingAction,
			Func<Tls13HandshakeMessage, HandshakeState, StepResult<HandshakeState, flzud<HandshakeTransition>>> handshakeProcessingAction,
			Func<HandshakeTransition, vuavw.gunof, StepResult<vuavw.gunof, flzud<HandshakeTransition>>> handshakeFlightAction,
			Func<flzud<itgee>, VoidResult, DataflowContext, Task<StepResult<VoidResult, flzud<itgee>>>> alertSendAction,
			Func<flzud<DeserializeRecordResult>, flzud<Tls13Alert>> forwardedMessageFactory,
			Func<flzud<Tls13Alert>, VoidResult, DataflowContext, Task<StepResult<VoidResult, flzud<Tls13Alert>>>> forwardedMessageSendAction,
			Func<Tls13Alert, VoidResult, DataflowContext, StepResult<VoidResult, flzud<itgee>>> forwardedMessageResponseAction,
			Func<HandshakeTransition, VoidResult, DataflowContext, StepResult<VoidResult, flzud<itgee>>> handshakeResponseAction,
			Func<DeserializeRecordResult, VoidResult, DataflowContext, StepResult<VoidResult, flzud<itgee>>> handshakeMessageSendAction,
			Func<flzud<Tls13HandshakeMessage>, VoidResult, DataflowContext, StepResult<VoidResult, flzud<Tls13HandshakeMessage>>> incomingRecordAction,
			Func<flzud<HandshakeTransition>, VoidResult, DataflowContext, StepResult<VoidResult, flzud<HandshakeTransition>>> incomingHandshakeAction,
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

		public Func<ftqrp, hfcod.klrzh, DataflowContext, Task<StepResult<hfcod.klrzh, flzud<tzply<byte>>>>> nevxk { get; private set; }

		public Func<tzply<byte>, qonau.kcspd, DataflowContext, StepResult<qonau.kcspd, flzud<DeserializeRecordResult>>> wqojw { get; private set; }

		public Func<flzud<DeserializeRecordResult>, DeserializeRecordResult, DataflowContext, StepResult<DeserializeRecordResult, flzud<DeserializeRecordResult>>> unlhc { get; private set; }

		public Func<DeserializeRecordResult, tujim<Tls13HandshakeMessage>, DataflowContext, StepResult<tujim<Tls13HandshakeMessage>, flzud<Tls13HandshakeMessage>>> xvffc { get; private set; }

		public Func<Tls13HandshakeMessage, HandshakeState, StepResult<HandshakeState, flzud<HandshakeTransition>>> avadk { get; private set; }

		public Func<HandshakeTransition, vuavw.gunof, StepResult<vuavw.gunof, flzud<HandshakeTransition>>> ospii { get; private set; }

		public Func<flzud<itgee>, VoidResult, DataflowContext, Task<StepResult<VoidResult, flzud<itgee>>>> ffbwk { get; private set; }

		public Func<flzud<DeserializeRecordResult>, flzud<Tls13Alert>> hvaws { get; private set; }

		public Func<flzud<Tls13Alert>, VoidResult, DataflowContext, Task<StepResult<VoidResult, flzud<Tls13Alert>>>> obtae { get; private set; }

		public Func<Tls13Alert, VoidResult, DataflowContext, StepResult<VoidResult, flzud<itgee>>> xjuif { get; private set; }

		public Func<HandshakeTransition, VoidResult, DataflowContext, StepResult<VoidResult, flzud<itgee>>> xketa { get; private set; }

		public Func<DeserializeRecordResult, VoidResult, DataflowContext, StepResult<VoidResult, flzud<itgee>>> keqxt { get; private set; }

		public Func<flzud<Tls13HandshakeMessage>, VoidResult, DataflowContext, StepResult<VoidResult, flzud<Tls13HandshakeMessage>>> zgxau { get; private set; }

		public Func<flzud<HandshakeTransition>, VoidResult, DataflowContext, StepResult<VoidResult, flzud<HandshakeTransition>>> cbkii { get; private set; }

		public mroem plhkx { get; private set; }
	}
}
