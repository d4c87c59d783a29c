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

		private static readonly flzud<rmjbh> EmptyResult = new flzud<rmjbh>(DataflowFailure.oeipm(snefs<Exception>.mxgcc));

		public static Func<hzdzu, nzyoa, crlac<nzyoa, flzud<rmjbh>>> siuia(nzyoa initialState, atlwj stateFactory, bixhn descriptor)
		{
			if (initialState == null)
			{
				throw new ArgumentNullException("initialState");
			}
			if (descriptor == null)
			{
				throw new ArgumentNullException("handshakeStateMachineDescriptor");
			}
			flzud<rmjbh> check = initialState.meivz(dextq.pxsvi);
			if (check.xphpp)
			{
				throw new ArgumentException(check.dubsm.rszvx, "initialState");
			}
			return delegate(hzdzu handshakeMessage, nzyoa currentState)
			{
				nzyoa state = currentState ?? initialState;
				snefs<hzdzu> pending = handshakeMessage;
				flzud<rmjbh> result = kecyo.EmptyResult;
				do
				{
					hzdzu message = pending.bxzeb();
					result = message.jajxd(state);
					if (result.xphpp)
					{
						state = kecyo.EnterErrorState(result.dubsm, stateFactory, state);
					}
					else
					{
						rmjbh nextState = result.swmhi;
						nzyoa targetState = nextState.xnsdv;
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
								pending = snefs<hzdzu>.mxgcc;
								state = targetState;
							}
						}
					}
				}
				while (pending.nfdht && result.uuzwo);
				return mywqf.ynlfr<flzud<rmjbh>, nzyoa>(state, result);
			};
		}

		private static nzyoa EnterErrorState(DataflowFailure error, atlwj stateFactory, nzyoa state)
		{
			if (state.xpnyu != kpxxc.yruqt && state.xpnyu != kpxxc.qfxoc)
			{
				nzyoa errorState = (state.qsexj != ConnectionEnd.txvgr) ? stateFactory.bvmsk(state, kpxxc.qfxoc) : stateFactory.bvmsk(state, kpxxc.yruqt);
				errorState.meivz(new dextq(new rmjbh(errorState)));
				return errorState;
			}
			return state;
		}

		public static bool hbptx(flzud<hzdzu> result, prhbq context)
		{
			return result.homst((DataflowFailure error) => true, (hzdzu handshakeMessage) => handshakeMessage.naimd.ooixu != nkpvi.ngsbd);
		}

		private static flzud<rmjbh> CreateTransitionError(nzyoa fromState, nzyoa toState, hzdzu message)
		{
			return aadvv.rsrod<rmjbh>(DataflowFailure.oeipm(new Tls13HandshakeException(StringUtil.kzskv("Handshake transition is not allowed: Initial state {0} - target state {1} - message {2}.", fromState.xpnyu, toState.xpnyu, message.bctmp()))));
		}
	}
}
