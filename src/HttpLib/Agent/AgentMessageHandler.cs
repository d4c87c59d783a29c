/*
 * Binds the agent exchange to one communicator type by handing each request, with the agent type
 * and timeout stored at construction, to the base class's generic exchange.
 */
using System.Net.Sockets;
using pririvia;

namespace HttpLib.Agent
{
    internal class AgentMessageHandler<TMessage> : SshAgentProtocolClient where TMessage : AgentMessage
    {

        // Methods
        public AgentMessageHandler(Rebex.Net.SshAuthenticationAgentType agentType, int limit = 200) : base(agentType, limit)
        {
        }

        internal override SshAgentProtocolClient.AgentResponse SendRequest(ArraySlice<byte> data)
        {
            // Timeout is 200 unless the constructor was given another value.
            return SshAgentProtocolClient.Exchange<TMessage>(data, AgentType, Timeout);
        }

    }
}
