/*
 * Writes the outbound handshake messages carried by each transition to the data channel and keeps
 * per-connection bookkeeping between calls. The gunof state remembers the last key schedule
 * result, whether any handshake record has been written, and whether a change cipher spec record
 * was already sent. Its task list holds only the writes started by the current call. zqqqx returns
 * a step that writes each message not flagged tgtud. Before the second handshake record ever
 * written, it inserts one change cipher spec record. It also attaches a changed key to the last
 * write or sends that key alone, then returns the transition unchanged.
 */
using Rebex;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace pririvia
{
	internal static class vuavw
	{
		public class gunof
		{
			private const int DefaultTaskCapacity = 8;

			public Optional<KeyScheduleResult> tkkad
			{
				get;
				set;
			}

			public bool rwgiu
			{
				get;
				set;
			}

			public bool qjvfh
			{
				get;
				set;
			}

			public bool smxld()
			{
				// True once a handshake record has been written and until the change cipher spec
				// record has been sent.
				return !this.qjvfh && this.rwgiu;
			}

			public List<Task> cavud
			{
				get;
				set;
			}

			public gunof()
			{
				this.rwgiu = false;
				this.tkkad = Optional<KeyScheduleResult>.None;
				this.qjvfh = false;
				this.cavud = new List<Task>(DefaultTaskCapacity);
			}
		}

		public static Func<HandshakeTransition, vuavw.gunof, StepResult<vuavw.gunof, Tls13Result<HandshakeTransition>>> zqqqx(uiixp dataFlowChannel)
		{
			if (dataFlowChannel == null)
			{
				throw new ArgumentNullException("dataFlowChannel");
			}
			return delegate(HandshakeTransition nextDataHandshakeState, vuavw.gunof unsentData)
			{
				if (unsentData == null)
				{
					unsentData = new vuavw.gunof();
				}
				vuavw.gunof pending = unsentData;
				// Cleared on each call, so callers see only the tasks started by this transition.
				pending.cavud.Clear();
				bool keyChanged = vuavw.IsDifferent(nextDataHandshakeState.jrbre, pending.tkkad);
				OneOrMany<mziyi> pendingMessages = nextDataHandshakeState.pcggc;
				int count = pendingMessages.Count;
				for (int i = 0; i < count; i++)
				{
					pendingMessages = nextDataHandshakeState.pcggc;
					mziyi item = pendingMessages[i];
					if (!item.ngwki.tgtud)
					{
						// The key is read before ibrad() is called on the item.
						Optional<KeyScheduleResult> currentKey = item.cjtav;
						item.ibrad();
						Tls13HandshakeMessage message = item.ngwki;
						bool isLast = vuavw.IsLastIndex(count, i);
						// Only the final item carries a changed key: with three items and a new
						// key, the first two get None and the third gets jrbre.
						Optional<KeyScheduleResult> nextKey = (!(isLast & keyChanged)) ? Optional<KeyScheduleResult>.None : nextDataHandshakeState.jrbre;
						vuavw.WriteChangeCipherSpec(dataFlowChannel, pending);
						// The flag argument is true only for the first handshake record written
						// through this state.
						Task<int> task = dataFlowChannel.bzoqp(new zdajc(message.jqwbb, ContentType.Handshake, item, !pending.rwgiu), currentKey, nextKey);
						pending.cavud.Add(task);
						pending.rwgiu = true;
						if (isLast)
						{
							keyChanged = false;
						}
					}
				}
				// Still true when the last item was skipped or there were no items, so the key
				// change is sent on its own.
				if (keyChanged)
				{
					Task keyTask = dataFlowChannel.ylyvt(nextDataHandshakeState.jrbre);
					pending.cavud.Add(keyTask);
				}
				pending.tkkad = nextDataHandshakeState.jrbre;
				return mywqf.ynlfr<Tls13Result<HandshakeTransition>, vuavw.gunof>(pending, Tls13ResultHelper.pnsdd<HandshakeTransition>(nextDataHandshakeState));
			};
		}

		private static void WriteChangeCipherSpec(uiixp dataFlowChannel, vuavw.gunof pending)
		{
			if (!pending.smxld())
			{
				return;
			}
			Task<int> item = dataFlowChannel.bzoqp(new zdajc((ArraySegment<byte>)rxqaz.zmnol.azjaz, ContentType.hauqx), Optional<KeyScheduleResult>.None, Optional<KeyScheduleResult>.None);
			pending.cavud.Add(item);
			pending.qjvfh = true;
		}

		private static bool IsDifferent(Optional<KeyScheduleResult> first, Optional<KeyScheduleResult> second)
		{
			return !first.xxpdn(second);
		}

		private static bool IsLastIndex(int count, int index)
		{
			return index == count - 1;
		}
	}
}
