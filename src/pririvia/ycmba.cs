using System;
using System.Collections.Generic;

namespace pririvia
{
	/// <summary>
	/// The nodes that give a receive operation its response: application data, a received alert,
	/// or the handshake results of a record batch.
	/// </summary>
	internal static class ycmba
	{
		/// <summary>
		/// Application data for the operation's buffer.
		/// </summary>
		public static Func<DeserializeRecordResult, VoidResult, DataflowContext, StepResult<VoidResult, Tls13Result<itgee>>> pqpni(bool copyData)
		{
			return delegate(DeserializeRecordResult record, VoidResult state, DataflowContext context)
			{
				ArraySlice<byte> data = copyData ? (ArraySlice<byte>)record.uizqx.ToArray() : record.uizqx;
				itgee response = new qoeut(context.tmvfy, ContentType.ApplicationData, data);
				return mywqf.ynlfr<Tls13Result<itgee>, VoidResult>(state, Tls13ResultHelper.pnsdd<itgee>(response));
			};
		}

		/// <summary>
		/// A received alert: it ends the operation with the alert as its error; close_notify is a closure.
		/// </summary>
		public static Func<Tls13Alert, VoidResult, DataflowContext, StepResult<VoidResult, Tls13Result<itgee>>> dzcsd(bool ignoreWarnings)
		{
			return delegate(Tls13Alert alert, VoidResult state, DataflowContext context)
			{
				return mywqf.ynlfr<Tls13Result<itgee>, VoidResult>(state, Tls13ResultHelper.rsrod<itgee>(new DataflowFailure(alert)));
			};
		}

		/// <summary>
		/// A handshake step: its result joins the batch of the operation; the batch is the response
		/// once its last message is processed, or at once when the handshake ends.
		/// </summary>
		public static Func<HandshakeTransition, VoidResult, DataflowContext, StepResult<VoidResult, Tls13Result<itgee>>> ldlvw()
		{
			return delegate(HandshakeTransition result, VoidResult state, DataflowContext context)
			{
				DataflowRequest operation = context.tmvfy;
				qoeut batch = operation.ixdpr;
				if (batch == null)
				{
					batch = new qoeut(operation, ContentType.Handshake, ArraySlice<byte>.Empty);
					operation.ixdpr = batch;
				}
				batch.jibcn.Add(result);
				if (batch.jibcn.Count < operation.fbfel && !IsFinal(result.iflct))
				{
					return mywqf.njsjz<Tls13Result<itgee>, VoidResult>(state, new List<Tls13Result<itgee>>());
				}
				var current = operation as bsaeg;
				if (current != null)
				{
					current.iotkd();
				}
				else
				{
					operation.ixdpr = null;
				}
				return mywqf.ynlfr<Tls13Result<itgee>, VoidResult>(state, Tls13ResultHelper.pnsdd<itgee>(batch));
			};
		}

		private static bool IsFinal(HandshakeStateId state)
		{
			return state == HandshakeStateId.qfxoc || state == HandshakeStateId.yruqt;
		}
	}
}
