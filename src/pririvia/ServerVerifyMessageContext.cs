/*
 * Checks the server's certificate and then its signature, writes pending output and moves to
 * ServerFinished.
 */
namespace pririvia
{
	internal class ServerVerifyMessageContext : ProtectedMessageContext
	{
		/// <summary>
		/// The parameters come in a different order from the base constructor's.
		/// </summary>
		public ServerVerifyMessageContext(TlsContext tlsContext, ConnectionInfo connectionInfo, HandshakeContext previousContext)
			: base(tlsContext, previousContext, connectionInfo, HandshakeProcessingState.ServerVerifyMessage)
		{
		}

		/// <summary>
		/// The signature is checked only after the certificate check completes, and the state
		/// changes only after both checks.
		/// </summary>
		protected override AsyncValue<HandshakeProcessorResult> ReceivedMessageProcessor(ReceivedMessageContext context)
		{
			return
				from certificateChecked in ServerMessageVerifier.VerifyCertificateAsync(context)
				from signatureChecked in ServerMessageVerifier.VerifySignatureAsync(context)
				from output in WriteAsync(context)
				let nextContext = transitions.Create(this, HandshakeProcessingState.ServerFinished, timeout)
				select new HandshakeProcessorResult(nextContext);
		}
	}
}
