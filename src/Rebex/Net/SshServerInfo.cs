/*
 * Records the algorithm name lists a server offered during SSH key exchange, and turns them into
 * bytes and back. One constructor copies the eight lists out of a received KEXINIT message.
 * Serialize writes them into a packet buffer, and Deserialize rebuilds an instance by reading them
 * back. The base class holds the lists behind internal setters and answers two feature questions
 * by searching the key exchange list.
 */
using System;

namespace Rebex.Net
{
	[Serializable]
	public class SshServerInfo : SshEntityInfo
	{
		/// <summary>
		/// Each array is cloned, so later edits to the message's arrays do not show through this
		/// object; the strings themselves are shared.
		/// </summary>
		internal SshServerInfo(Rebex.Net.Protocol.MSG_KEXINIT p0)
		{
CompressionAlgorithmsClientToServer = (string[])p0.CompressionAlgorithmsClientToServer.Clone();
			CompressionAlgorithmsServerToClient = (string[])p0.CompressionAlgorithmsServerToClient.Clone();
			EncryptionAlgorithmsClientToServer = (string[])p0.EncryptionAlgorithmsClientToServer.Clone();
			EncryptionAlgorithmsServerToClient = (string[])p0.EncryptionAlgorithmsServerToClient.Clone();
			KeyExchangeAlgorithms = (string[])p0.KexAlgorithms.Clone();
			MacAlgorithmsClientToServer = (string[])p0.MacAlgorithmsClientToServer.Clone();
			MacAlgorithmsServerToClient = (string[])p0.MacAlgorithmsServerToClient.Clone();
			ServerHostKeyAlgorithms = (string[])p0.HostKeyAlgorithms.Clone();
		}
		/// <summary>
		/// Reads the lists in the order Serialize writes them, from key exchange first to
		/// server-to-client compression last; changing one order without the other would swap lists
		/// on a round trip.
		/// </summary>
		private SshServerInfo(byte[] p0)
		{
Rebex.Net.Protocol.PacketBuffer a = new Rebex.Net.Protocol.PacketBuffer(p0);
			KeyExchangeAlgorithms = a.ReadNameList();
			ServerHostKeyAlgorithms = a.ReadNameList();
			EncryptionAlgorithmsClientToServer = a.ReadNameList();
			EncryptionAlgorithmsServerToClient = a.ReadNameList();
			MacAlgorithmsClientToServer = a.ReadNameList();
			MacAlgorithmsServerToClient = a.ReadNameList();
			CompressionAlgorithmsClientToServer = a.ReadNameList();
			CompressionAlgorithmsServerToClient = a.ReadNameList();
		}
		/// <summary>
		/// Expects bytes made by Serialize: no header or version is read, so the data must begin
		/// with the eight name lists in that order.
		/// </summary>
		internal static SshServerInfo Deserialize(byte[] p0)
		{
return new SshServerInfo(p0);
		}
		/// <summary>
		/// Writes the key exchange and host key lists, then the cipher, MAC and compression pairs,
		/// client-to-server before server-to-client in each pair.
		/// </summary>
		internal byte[] Serialize()
		{
Rebex.Net.Protocol.PacketBuffer a = new Rebex.Net.Protocol.PacketBuffer();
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
		/// <summary>
		/// Being internal, this constructor stops code outside the assembly from deriving new
		/// types; every list stays null until a subclass sets it.
		/// </summary>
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
		/// <summary>
		/// True when the server puts the "ext-info-s" marker among its key exchange algorithms;
		/// Array.IndexOf throws if that list is null.
		/// </summary>
		public bool SupportsExtensionNegotiation
		{
			get
			{
return Array.IndexOf<string>(KeyExchangeAlgorithms, "ext-info-s") >= 0;
			}
		}
		/// <summary>
		/// The same lookup for the strict key exchange marker; the match is exact and
		/// case-sensitive, so a name in other casing counts as absent.
		/// </summary>
		public bool SupportsStrictKeyExchange
		{
			get
			{
return Array.IndexOf<string>(KeyExchangeAlgorithms, "kex-strict-s-v00@openssh.com") >= 0;
			}
		}
	}
}
