using System;
using Rebex;

namespace pririvia
{
	/// <summary>
	/// The nodes that take incoming handshake messages and the results of their handshake steps,
	/// logging them for this end's role.
	/// </summary>
	internal static class excld
	{
		public static Func<Tls13Result<Tls13HandshakeMessage>, VoidResult, DataflowContext, StepResult<VoidResult, Tls13Result<Tls13HandshakeMessage>>> jaqqx(aihpx role)
		{
			if (role == null)
			{
				throw new ArgumentNullException("role");
			}
			return delegate(Tls13Result<Tls13HandshakeMessage> message, VoidResult state, DataflowContext context)
			{
				if (message.IsValue && context != null && iegiq.ShouldLog(context.rkdhy, LogLevel.Debug) && !message.Value.tgtud)
				{
					iegiq.sxnlz(context.rkdhy, LogLevel.Debug, "TLS", "The {0} processes {1}.", role.gmkam, message.Value.bctmp());
				}
				return mywqf.ynlfr<Tls13Result<Tls13HandshakeMessage>, VoidResult>(state, message);
			};
		}

		public static Func<Tls13Result<HandshakeTransition>, VoidResult, DataflowContext, StepResult<VoidResult, Tls13Result<HandshakeTransition>>> lfrex(aihpx role)
		{
			if (role == null)
			{
				throw new ArgumentNullException("role");
			}
			return delegate(Tls13Result<HandshakeTransition> result, VoidResult state, DataflowContext context)
			{
				if (result.IsValue && context != null && iegiq.ShouldLog(context.rkdhy, LogLevel.Debug))
				{
					iegiq.sxnlz(context.rkdhy, LogLevel.Debug, "TLS", "The {0} handshake is in state {1}.", role.gmkam, result.Value.iflct);
				}
				return mywqf.ynlfr<Tls13Result<HandshakeTransition>, VoidResult>(state, result);
			};
		}
	}
}
