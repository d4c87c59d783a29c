/*
 * Reason codes an SSH peer sends when it refuses to open a channel.
 */
namespace Rebex.Net.Protocols.Ssh.Packets
{
	internal enum SSH_OPEN_RESULT
	{
		SSH_OPEN_ADMINISTRATIVELY_PROHIBITED = 1,
		SSH_OPEN_CONNECT_FAILED = 2,
		SSH_OPEN_UNKNOWN_CHANNEL_TYPE = 3,
		SSH_OPEN_RESOURCE_SHORTAGE = 4
	}
}
