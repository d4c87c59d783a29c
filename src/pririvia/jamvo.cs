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
			Func<ftqrp, hfcod.klrzh, DataflowContext, Task<StepResult<hfcod.klrzh, Tls13Result<ArraySlice<byte>>>>> readRecordAction,
			Func<ArraySlice<byte>, qonau.kcspd, DataflowContext, StepResult<qonau.kcspd, Tls13Result<DeserializeRecordResult>>> messageParsingAction,
			Func<Tls13Result<DeserializeRecordResult>, DeserializeRecordResult, DataflowContext, StepResult<DeserializeRecordResult, Tls13Result<DeserializeRecordResult>>> messageOrderingAction,
			Func<DeserializeRecordResult, tujim<Tls13HandshakeMessage>, DataflowContext, StepResult<tujim<Tls13HandshakeMessage>, Tls13Result<Tls13HandshakeMessage>>> messageSplittingAction,
			Func<Tls13HandshakeMessage, HandshakeState, StepResult<HandshakeState, Tls13Result<HandshakeTransition>>> handshakeProcessingAction,
			Func<HandshakeTransition, vuavw.gunof, StepResult<vuavw.gunof, Tls13Result<HandshakeTransition>>> handshakeFlightAction,
			Func<Tls13Result<itgee>, VoidResult, DataflowContext, Task<StepResult<VoidResult, Tls13Result<itgee>>>> alertSendAction,
			Func<Tls13Result<DeserializeRecordResult>, Tls13Result<Tls13Alert>> forwardedMessageFactory,
			Func<Tls13Result<Tls13Alert>, VoidResult, DataflowContext, Task<StepResult<VoidResult, Tls13Result<Tls13Alert>>>> forwardedMessageSendAction,
			Func<Tls13Alert, VoidResult, DataflowContext, StepResult<VoidResult, Tls13Result<itgee>>> forwardedMessageResponseAction,
			Func<HandshakeTransition, VoidResult, DataflowContext, StepResult<VoidResult, Tls13Result<itgee>>> handshakeResponseAction,
			Func<DeserializeRecordResult, VoidResult, DataflowContext, StepResult<VoidResult, Tls13Result<itgee>>> handshakeMessageSendAction,
			Func<Tls13Result<Tls13HandshakeMessage>, VoidResult, DataflowContext, StepResult<VoidResult, Tls13Result<Tls13HandshakeMessage>>> incomingRecordAction,
			Func<Tls13Result<HandshakeTransition>, VoidResult, DataflowContext, StepResult<VoidResult, Tls13Result<HandshakeTransition>>> incomingHandshakeAction,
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

		public Func<ftqrp, hfcod.klrzh, DataflowContext, Task<StepResult<hfcod.klrzh, Tls13Result<ArraySlice<byte>>>>> nevxk { get; private set; }

		public Func<ArraySlice<byte>, qonau.kcspd, DataflowContext, StepResult<qonau.kcspd, Tls13Result<DeserializeRecordResult>>> wqojw { get; private set; }

		public Func<Tls13Result<DeserializeRecordResult>, DeserializeRecordResult, DataflowContext, StepResult<DeserializeRecordResult, Tls13Result<DeserializeRecordResult>>> unlhc { get; private set; }

		public Func<DeserializeRecordResult, tujim<Tls13HandshakeMessage>, DataflowContext, StepResult<tujim<Tls13HandshakeMessage>, Tls13Result<Tls13HandshakeMessage>>> xvffc { get; private set; }

		public Func<Tls13HandshakeMessage, HandshakeState, StepResult<HandshakeState, Tls13Result<HandshakeTransition>>> avadk { get; private set; }

		public Func<HandshakeTransition, vuavw.gunof, StepResult<vuavw.gunof, Tls13Result<HandshakeTransition>>> ospii { get; private set; }

		public Func<Tls13Result<itgee>, VoidResult, DataflowContext, Task<StepResult<VoidResult, Tls13Result<itgee>>>> ffbwk { get; private set; }

		public Func<Tls13Result<DeserializeRecordResult>, Tls13Result<Tls13Alert>> hvaws { get; private set; }

		public Func<Tls13Result<Tls13Alert>, VoidResult, DataflowContext, Task<StepResult<VoidResult, Tls13Result<Tls13Alert>>>> obtae { get; private set; }

		public Func<Tls13Alert, VoidResult, DataflowContext, StepResult<VoidResult, Tls13Result<itgee>>> xjuif { get; private set; }

		public Func<HandshakeTransition, VoidResult, DataflowContext, StepResult<VoidResult, Tls13Result<itgee>>> xketa { get; private set; }

		public Func<DeserializeRecordResult, VoidResult, DataflowContext, StepResult<VoidResult, Tls13Result<itgee>>> keqxt { get; private set; }

		public Func<Tls13Result<Tls13HandshakeMessage>, VoidResult, DataflowContext, StepResult<VoidResult, Tls13Result<Tls13HandshakeMessage>>> zgxau { get; private set; }

		public Func<Tls13Result<HandshakeTransition>, VoidResult, DataflowContext, StepResult<VoidResult, Tls13Result<HandshakeTransition>>> cbkii { get; private set; }

		public mroem plhkx { get; private set; }
	}
}
