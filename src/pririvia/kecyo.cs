using nkpvi = Rebex.Net.HandshakeType;
using Rebex;
using Rebex.Net;
using Rebex.Net.Tls13;
using System;

namespace pririvia
{
	internal static class kecyo
	{
		public const string dbpfe = "Handshake transition is not allowed: Initial state {0} - target state {1} - message {2}.";

		private static readonly flzud<HandshakeTransition> EmptyResult = new flzud<HandshakeTransition>(DataflowFailure.oeipm(snefs<Exception>.mxgcc));

		public static Func<Tls13HandshakeMessage, HandshakeState, StepResult<HandshakeState, flzud<HandshakeTransition>>> siuia(HandshakeState initialState, atlwj stateFactory, bixhn descriptor)
		{
			if (initialState == null)
			{
				throw new ArgumentNullException("initialState");
			}
			if (descriptor == null)
			{
				throw new ArgumentNullException("handshakeStateMachineDescriptor");
			}
			flzud<HandshakeTransition> check = initialState.meivz(dextq.pxsvi);
			if (check.xphpp)
			{
				throw new ArgumentException(check.dubsm.rszvx, "initialState");
			}
			return delegate(Tls13HandshakeMessage handshakeMessage, HandshakeState currentState)
			{
				HandshakeState state = currentState ?? initialState;
				snefs<Tls13HandshakeMessage> pending = handshakeMessage;
				flzud<HandshakeTransition> result = kecyo.EmptyResult;
				do
				{
					Tls13HandshakeMessage message = pending.bxzeb();
					result = message.jajxd(state);
					if (result.xphpp)
					{
						state = kecyo.EnterErrorState(result.dubsm, stateFactory, state);
					}
					else
					{
						HandshakeTransition nextState = result.swmhi;
						HandshakeState targetState = nextState.xnsdv;
						if (!descriptor.fqlqr(state, targetState, message))
						{
							result = kecyo.CreateTransitionError(state, targetState, message);
							state = kecyo.EnterErrorState(result.dubsm, stateFactory, state);
						}
						else if (!targetState.Equals(state))
						{
							pending = new dextq(nextState);
							state = targetState;
						}
						else
						{
							OneOrMany<mziyi> pendingMessages = nextState.pcggc;
							if (pendingMessages.ozjnt && pendingMessages.wfbgf.ngwki.tgtud)
							{
								pending = pendingMessages.wfbgf.ngwki;
								state = targetState;
							}
							else
							{
								pending = snefs<Tls13HandshakeMessage>.mxgcc;
								state = targetState;
							}
						}
					}
				}
				while (pending.nfdht && result.uuzwo);
				return mywqf.ynlfr<flzud<HandshakeTransition>, HandshakeState>(state, result);
			};
		}

		private static HandshakeState EnterErrorState(DataflowFailure error, atlwj stateFactory, HandshakeState state)
		{
			if (state.xpnyu != HandshakeStateId.yruqt && state.xpnyu != HandshakeStateId.qfxoc)
			{
				HandshakeState errorState = (state.qsexj != ConnectionEnd.txvgr) ? stateFactory.bvmsk(state, HandshakeStateId.qfxoc) : stateFactory.bvmsk(state, HandshakeStateId.yruqt);
				errorState.meivz(new dextq(new HandshakeTransition(errorState)));
				return errorState;
			}
			return state;
		}

		public static bool hbptx(flzud<Tls13HandshakeMessage> result, DataflowContext context)
		{
			return result.homst((DataflowFailure error) => true, (Tls13HandshakeMessage handshakeMessage) => handshakeMessage.naimd.ooixu != nkpvi.ngsbd);
		}

		private static flzud<HandshakeTransition> CreateTransitionError(HandshakeState fromState, HandshakeState toState, Tls13HandshakeMessage message)
		{
			return Tls13ResultHelper.rsrod<HandshakeTransition>(DataflowFailure.oeipm(new Tls13HandshakeException(StringUtil.kzskv("Handshake transition is not allowed: Initial state {0} - target state {1} - message {2}.", fromState.xpnyu, toState.xpnyu, message.bctmp()))));
		}
	}
}
