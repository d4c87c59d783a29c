/*
 * Context for the protected stage of the handshake; its state is ServerFinished unless another is
 * given. It writes any pending output and then moves to ClientFinished with the same timeout.
 */
namespace pririvia
{
	internal class ProtectedMessageContext : HandshakeContext
	{
		public ProtectedMessageContext(TlsContext tlsContext, HandshakeContext previousContext, ConnectionInfo connectionInfo, HandshakeProcessingState state = HandshakeProcessingState.ServerFinished)
			: base(tlsContext, connectionInfo, previousContext, state)
		{
		}

		protected override AsyncValue<HandshakeProcessorResult> ProtectedProcessor(HandshakeProcessingContext context)
		{
			return
				from output in WriteAsync(context)
				let nextContext = transitions.Create(this, HandshakeProcessingState.ClientFinished, timeout)
				select new HandshakeProcessorResult(nextContext);
		}
	}
}
