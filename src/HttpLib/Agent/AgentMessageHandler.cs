/*
 * Binds parsing to one message type by handing each buffer, with the agent type and limit stored
 * at construction, to the base class's generic parser.
 */
using System.Net.Sockets;

namespace HttpLib.Agent
{
    internal class AgentMessageHandler<TMessage> : AgentMessageHandlerBase where TMessage : AgentMessage
    {

        // Methods
        public AgentMessageHandler(Rebex.Net.SshAuthenticationAgentType agentType, int limit = 200) : base(agentType, limit)
        {
        }

        internal override AgentMessageHandlerBase.ParseResult ParseMessage(BufferSegment<byte> data)
        {
            // Limit is 200 unless the constructor was given another value.
            return AgentMessageHandlerBase.ParseMessage<TMessage>(data, AgentType, Limit);
        }

    }
}
