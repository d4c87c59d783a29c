/*
 * Reassembles handshake messages from deserialized record payloads, which may split one message
 * across records or pack several into one. glokp returns a step that prepends bytes left over from
 * earlier records and parses as many complete messages as it can. Any partial parse state and
 * remaining bytes are carried forward in tujim. Each call yields at least one result: a
 * tflqt.gvdpj placeholder when nothing completed. When several messages complete, the context is
 * told how many extra items follow the first.
 */
using Rebex;
using Rebex.Net;
using System;
using System.Collections.Generic;

namespace pririvia
{
	internal static class ynmpk
	{
		public static Func<DeserializeRecordResult, tujim<Tls13HandshakeMessage>, DataflowContext, StepResult<tujim<Tls13HandshakeMessage>, Tls13Result<Tls13HandshakeMessage>>> glokp(repnk deserializer, Logger log)
		{
			if (deserializer == null)
			{
				throw new ArgumentNullException("deserializer");
			}
			if (log == null)
			{
				throw new ArgumentNullException("log");
			}
			return delegate(DeserializeRecordResult layerProtocol, tujim<Tls13HandshakeMessage> previousState, DataflowContext context)
			{
				ynmpk.ReadResult result = ynmpk.ReadMessages(deserializer, previousState, layerProtocol, context, log);
				tujim<Tls13HandshakeMessage> state = result.State;
				// Called only when bytes remain unparsed after this record.
				if (!state.cnbvr.IsEmpty)
				{
					layerProtocol.ipuss();
				}
				return mywqf.njsjz<Tls13Result<Tls13HandshakeMessage>, tujim<Tls13HandshakeMessage>>(state, result.Messages);
			};
		}

		public static bool aufhu(Tls13Result<DeserializeRecordResult> result, DataflowContext context)
		{
			// Errors always pass; records pass only when gindu is bbsac and ajzmt is lcxqf.
			return result.homst((DataflowFailure error) => true, (DeserializeRecordResult layerProtocol) => (layerProtocol.gindu == jhimg.bbsac && layerProtocol.ajzmt == ContentType.lcxqf));
		}

		private static ynmpk.ReadResult ReadMessages(repnk deserializer, tujim<Tls13HandshakeMessage> previousState, DeserializeRecordResult layerProtocol, DataflowContext context, Logger log)
		{
			List<Tls13Result<Tls13HandshakeMessage>> messages = new List<Tls13Result<Tls13HandshakeMessage>>();
			tujim<Tls13HandshakeMessage> state = previousState;
			ArraySlice<byte> data = ynmpk.CombineData(layerProtocol, state);
			bool messageRead;
			bool finished = false;
			do
			{
				// A stored partial state resumes that message with yqgco; otherwise pnvjz starts a
				// new one.
				state = ((!state.gigkx.HasValue) ? deserializer.pnvjz(data) : deserializer.yqgco(data, state.gigkx.GetValue()));
				messageRead = false;
				if (state.glner.HasValue)
				{
					Tls13HandshakeMessage message = state.glner.GetValue();
					ynmpk.LogReceived(log, message);
					messages.Add(message);
					// Reading stops after a message whose ipiqy() has a value, leaving any later
					// bytes in cnbvr for the next call.
					finished = message.ipiqy().HasValue;
					// Drops the partial parse state but keeps the unread bytes.
					state = new tujim<Tls13HandshakeMessage>(Optional<vsylb>.None, state.cnbvr);
					messageRead = true;
				}
				data = state.cnbvr;
			}
			while (messageRead && !data.IsEmpty && !finished);
			int count = messages.Count;
			if (messages.Count == 0)
			{
				// Keeps the step's output non-empty when the data held only part of a message.
				messages.Add(tflqt.gvdpj);
			}
			else if (count > 1)
			{
				int amount = messages.Count - 1;
				// For example, three messages parsed from one record report 2.
				context.tmvfy.bqmlc(amount);
			}
			return new ynmpk.ReadResult(messages, state);
		}

		private static void LogReceived(Logger log, Tls13HandshakeMessage message)
		{
			if (iegiq.ShouldLog(log, LogLevel.Debug))
			{
				iegiq.Log(log, LogLevel.Debug, "TLS", "HandshakeMessage:{0} was received.", message.bctmp());
			}
			iegiq.Log(log, LogLevel.Verbose, "TLS", "Received {0}.", message);
		}

		private static ArraySlice<byte> CombineData(DeserializeRecordResult layerProtocol, tujim<Tls13HandshakeMessage> state)
		{
			// With no leftover bytes the new payload is used as is, without concatenation.
			if (state.cnbvr.IsEmpty)
			{
				return layerProtocol.uizqx;
			}
			return jaqwi.unemq<byte>(state.cnbvr, layerProtocol.uizqx);
		}

		private struct ReadResult
		{
			public ReadResult(IEnumerable<Tls13Result<Tls13HandshakeMessage>> messages, tujim<Tls13HandshakeMessage> state)
			{
				// Assigning default first lets the constructor set the struct's auto-properties.
				this = default(ynmpk.ReadResult);
				this.Messages = messages;
				this.State = state;
			}

			public IEnumerable<Tls13Result<Tls13HandshakeMessage>> Messages { get; private set; }

			public tujim<Tls13HandshakeMessage> State { get; private set; }
		}
	}
}
