/*
 * Marks the final Complete state; it is created from the previous context and adds no processing
 * of its own.
 */
namespace pririvia
{
	internal class CompleteHandshakeContext : HandshakeContext
	{
		public CompleteHandshakeContext(TlsContext tlsContext, HandshakeContext previousContext, ConnectionInfo connectionInfo)
			: base(tlsContext, connectionInfo, previousContext, HandshakeProcessingState.Complete)
		{
		}
	}
}
