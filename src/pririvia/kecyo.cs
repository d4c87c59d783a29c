/*
 * Drives the handshake state machine one incoming handshake message at a time. siuia first checks
 * that the initial state accepts the dextq.pxsvi transition. It then returns a step that applies
 * the message to the current state and asks the descriptor whether the resulting transition is
 * permitted. Depending on the answer, the step moves to the target state and feeds the transition
 * back as the next message, or switches to an error state. This loop repeats within one call until
 * no message is pending or a result is an error, and the step returns the final state with the
 * last result.
 */
using Rebex;
using Rebex.Net;
using Rebex.Net.Tls13;
using System;

namespace pririvia
{
	internal static class kecyo
	{
		public const string dbpfe = "Handshake transition is not allowed: Initial state {0} - target state {1} - message {2}.";

		/// <summary>
		/// Only a seed for the loop variable; the do-while body always overwrites it at least once.
		/// </summary>
		private static readonly Tls13Result<HandshakeTransition> EmptyResult = new Tls13Result<HandshakeTransition>(DataflowFailure.oeipm(Optional<Exception>.None));

		public static Func<Tls13HandshakeMessage, HandshakeState, StepResult<HandshakeState, Tls13Result<HandshakeTransition>>> siuia(HandshakeState initialState, atlwj stateFactory, bixhn descriptor)
		{
			if (initialState == null)
			{
				throw new ArgumentNullException("initialState");
			}
			if (descriptor == null)
			{
				throw new ArgumentNullException("handshakeStateMachineDescriptor");
			}
			Tls13Result<HandshakeTransition> check = initialState.meivz(dextq.pxsvi);
			if (check.IsError)
			{
				throw new ArgumentException(check.Error.rszvx, "initialState");
			}
			return delegate(Tls13HandshakeMessage handshakeMessage, HandshakeState currentState)
			{
				// A null current state means the first call, so processing starts from
				// initialState.
				HandshakeState state = currentState ?? initialState;
				Optional<Tls13HandshakeMessage> pending = handshakeMessage;
				Tls13Result<HandshakeTransition> result = kecyo.EmptyResult;
				do
				{
					Tls13HandshakeMessage message = pending.GetValue();
					result = message.jajxd(state);
					if (result.IsError)
					{
						state = kecyo.EnterErrorState(result.Error, stateFactory, state);
					}
					else
					{
						HandshakeTransition nextState = result.Value;
						HandshakeState targetState = nextState.xnsdv;
						// A rejection by the descriptor becomes the same kind of error as a failed
						// jajxd result, and the machine moves to an error state.
						if (!descriptor.fqlqr(state, targetState, message))
						{
							result = kecyo.CreateTransitionError(state, targetState, message);
							state = kecyo.EnterErrorState(result.Error, stateFactory, state);
						}
						else if (!targetState.Equals(state))
						{
							// A real state change wraps the transition itself as the next message,
							// so the target state processes it on the following pass.
							pending = new dextq(nextState);
							state = targetState;
						}
						else
						{
							OneOrMany<mziyi> pendingMessages = nextState.pcggc;
							// Staying in the same state continues only when exactly one message is
							// pending and its tgtud flag is set; otherwise the loop ends.
							if (pendingMessages.IsSingle && pendingMessages.Single.ngwki.tgtud)
							{
								pending = pendingMessages.Single.ngwki;
								state = targetState;
							}
							else
							{
								pending = Optional<Tls13HandshakeMessage>.None;
								state = targetState;
							}
						}
					}
				}
				while (pending.HasValue && result.IsValue);
				return mywqf.ynlfr<Tls13Result<HandshakeTransition>, HandshakeState>(state, result);
			};
		}

		private static HandshakeState EnterErrorState(DataflowFailure error, atlwj stateFactory, HandshakeState state)
		{
			// States that are already yruqt or qfxoc are returned unchanged, so repeated errors do
			// not create a new error state each time.
			if (state.xpnyu != HandshakeStateId.yruqt && state.xpnyu != HandshakeStateId.qfxoc)
			{
				// The qsexj end decides the id: txvgr gets yruqt, and any other value gets qfxoc.
				HandshakeState errorState = (state.qsexj != ConnectionEnd.txvgr) ? stateFactory.bvmsk(state, HandshakeStateId.qfxoc) : stateFactory.bvmsk(state, HandshakeStateId.yruqt);
				errorState.meivz(new dextq(new HandshakeTransition(errorState)));
				return errorState;
			}
			return state;
		}

		public static bool hbptx(Tls13Result<Tls13HandshakeMessage> result, DataflowContext context)
		{
			// Errors always pass; messages pass unless their type is PseudoEmpty.
			return result.homst((DataflowFailure error) => true, (Tls13HandshakeMessage handshakeMessage) => handshakeMessage.naimd.ooixu != HandshakeType.PseudoEmpty);
		}

		private static Tls13Result<HandshakeTransition> CreateTransitionError(HandshakeState fromState, HandshakeState toState, Tls13HandshakeMessage message)
		{
			// The text matches dbpfe and is filled with both state ids and the message's bctmp()
			// value.
			return Tls13ResultHelper.rsrod<HandshakeTransition>(DataflowFailure.oeipm(new Tls13HandshakeException(StringUtil.Format("Handshake transition is not allowed: Initial state {0} - target state {1} - message {2}.", fromState.xpnyu, toState.xpnyu, message.bctmp()))));
		}
	}
}
