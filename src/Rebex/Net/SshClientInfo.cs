using System;

namespace Rebex.Net
{
	/// <summary>
	/// The algorithms an SSH client offered in its KEXINIT message.
	/// </summary>
	[Serializable]
	public class SshClientInfo : SshEntityInfo
	{
		internal SshClientInfo(string[] keyExchange, string[] hostKey, string[] encryptionClientToServer, string[] encryptionServerToClient, string[] macClientToServer, string[] macServerToClient, string[] compressionClientToServer, string[] compressionServerToClient)
		{
			KeyExchangeAlgorithms = keyExchange;
			ServerHostKeyAlgorithms = hostKey;
			EncryptionAlgorithmsClientToServer = encryptionClientToServer;
			EncryptionAlgorithmsServerToClient = encryptionServerToClient;
			MacAlgorithmsClientToServer = macClientToServer;
			MacAlgorithmsServerToClient = macServerToClient;
			CompressionAlgorithmsClientToServer = compressionClientToServer;
			CompressionAlgorithmsServerToClient = compressionServerToClient;
		}
	}
}
