using System;

namespace Rebex.Net
{
	[Serializable]
	public class SshServerInfo : SshEntityInfo
	{
		internal SshServerInfo(SshProtocol.KexInit p0)
		{
CompressionAlgorithmsClientToServer = (string[])p0.CompressionClientToServer.Clone();
			CompressionAlgorithmsServerToClient = (string[])p0.CompressionServerToClient.Clone();
			EncryptionAlgorithmsClientToServer = (string[])p0.EncryptionClientToServer.Clone();
			EncryptionAlgorithmsServerToClient = (string[])p0.EncryptionServerToClient.Clone();
			KeyExchangeAlgorithms = (string[])p0.KeyExchange.Clone();
			MacAlgorithmsClientToServer = (string[])p0.MacClientToServer.Clone();
			MacAlgorithmsServerToClient = (string[])p0.MacServerToClient.Clone();
			ServerHostKeyAlgorithms = (string[])p0.ServerHostKey.Clone();
		}
		private SshServerInfo(byte[] p0)
		{
SshProtocol.DataBuffer a = new SshProtocol.DataBuffer(p0);
			KeyExchangeAlgorithms = a.ReadNameList();
			ServerHostKeyAlgorithms = a.ReadNameList();
			EncryptionAlgorithmsClientToServer = a.ReadNameList();
			EncryptionAlgorithmsServerToClient = a.ReadNameList();
			MacAlgorithmsClientToServer = a.ReadNameList();
			MacAlgorithmsServerToClient = a.ReadNameList();
			CompressionAlgorithmsClientToServer = a.ReadNameList();
			CompressionAlgorithmsServerToClient = a.ReadNameList();
		}
		internal static SshServerInfo Deserialize(byte[] p0)
		{
return new SshServerInfo(p0);
		}
		internal byte[] Serialize()
		{
SshProtocol.DataBuffer a = new SshProtocol.DataBuffer();
			a.WriteNameList(KeyExchangeAlgorithms);
			a.WriteNameList(ServerHostKeyAlgorithms);
			a.WriteNameList(EncryptionAlgorithmsClientToServer);
			a.WriteNameList(EncryptionAlgorithmsServerToClient);
			a.WriteNameList(MacAlgorithmsClientToServer);
			a.WriteNameList(MacAlgorithmsServerToClient);
			a.WriteNameList(CompressionAlgorithmsClientToServer);
			a.WriteNameList(CompressionAlgorithmsServerToClient);
			return a.ToArray();
		}
	}
	[Serializable]
	public abstract class SshEntityInfo
	{
		private string[] compressionAlgorithmsClientToServer;
		private string[] compressionAlgorithmsServerToClient;
		private string[] encryptionAlgorithmsClientToServer;
		private string[] encryptionAlgorithmsServerToClient;
		private string[] keyExchangeAlgorithms;
		private string[] macAlgorithmsClientToServer;
		private string[] macAlgorithmsServerToClient;
		private string[] serverHostKeyAlgorithms;
		internal SshEntityInfo()
		{
}
		public string[] CompressionAlgorithmsClientToServer
		{
			get
			{
return compressionAlgorithmsClientToServer;
			}
			internal
			set
			{
compressionAlgorithmsClientToServer = value;
			}
		}
		public string[] CompressionAlgorithmsServerToClient
		{
			get
			{
return compressionAlgorithmsServerToClient;
			}
			internal
			set
			{
compressionAlgorithmsServerToClient = value;
			}
		}
		public string[] EncryptionAlgorithmsClientToServer
		{
			get
			{
return encryptionAlgorithmsClientToServer;
			}
			internal
			set
			{
encryptionAlgorithmsClientToServer = value;
			}
		}
		public string[] EncryptionAlgorithmsServerToClient
		{
			get
			{
return encryptionAlgorithmsServerToClient;
			}
			internal
			set
			{
encryptionAlgorithmsServerToClient = value;
			}
		}
		public string[] KeyExchangeAlgorithms
		{
			get
			{
return keyExchangeAlgorithms;
			}
			internal
			set
			{
keyExchangeAlgorithms = value;
			}
		}
		public string[] MacAlgorithmsClientToServer
		{
			get
			{
return macAlgorithmsClientToServer;
			}
			internal
			set
			{
macAlgorithmsClientToServer = value;
			}
		}
		public string[] MacAlgorithmsServerToClient
		{
			get
			{
return macAlgorithmsServerToClient;
			}
			internal
			set
			{
macAlgorithmsServerToClient = value;
			}
		}
		public string[] ServerHostKeyAlgorithms
		{
			get
			{
return serverHostKeyAlgorithms;
			}
			internal
			set
			{
serverHostKeyAlgorithms = value;
			}
		}
		public bool SupportsExtensionNegotiation
		{
			get
			{
return Array.IndexOf<string>(KeyExchangeAlgorithms, "ext-info-s") >= 0;
			}
		}
		public bool SupportsStrictKeyExchange
		{
			get
			{
return Array.IndexOf<string>(KeyExchangeAlgorithms, "kex-strict-s-v00@openssh.com") >= 0;
			}
		}
	}
}
