/*
 * Algorithm negotiation message. It holds a random 16-byte cookie, then ten name lists: key
 * exchange, host key, then cipher, MAC and compression for each direction, then languages. A
 * first-packet-follows flag and a reserved zero end the message. One instance is built locally
 * from the supported lists and another is parsed from the peer. The Negotiate methods compare the
 * two, the Supports methods look for marker names in the key-exchange lists, and ToEntityInfo
 * exports copies.
 */
using System;
using Rebex;
using Rebex.Net;
using Rebex.Security.Cryptography;
using pririvia;

namespace Rebex.Net.Protocol
{
	internal class MSG_KEXINIT : Packet
	{
		/// <summary>
		/// Always 16 bytes, whether read or generated. InnerSerialize writes it raw, without a
		/// length prefix.
		/// </summary>
		private readonly byte[] cookie;

		/// <summary>
		/// These fields are not readonly because they are assigned through the private setters,
		/// which only the constructors call.
		/// </summary>
		private string[] kexAlgorithms;

		private string[] hostKeyAlgorithms;

		private string[] encryptionAlgorithmsClientToServer;

		private string[] encryptionAlgorithmsServerToClient;

		private string[] macAlgorithmsClientToServer;

		private string[] macAlgorithmsServerToClient;

		private string[] compressionAlgorithmsClientToServer;

		private string[] compressionAlgorithmsServerToClient;

		/// <summary>
		/// The language lists have no accessors; a locally built instance always sends empty ones.
		/// </summary>
		private readonly string[] languagesClientToServer;

		private readonly string[] languagesServerToClient;

		/// <summary>
		/// Comes from the peer when parsed; a locally built message leaves it false.
		/// </summary>
		private readonly bool firstKexPacketFollows;

		public string[] KexAlgorithms
		{
			get
			{
				return this.kexAlgorithms;
			}
			private set
			{
				this.kexAlgorithms = value;
			}
		}

		public string[] HostKeyAlgorithms
		{
			get
			{
				return this.hostKeyAlgorithms;
			}
			private set
			{
				this.hostKeyAlgorithms = value;
			}
		}

		public string[] EncryptionAlgorithmsClientToServer
		{
			get
			{
				return this.encryptionAlgorithmsClientToServer;
			}
			private set
			{
				this.encryptionAlgorithmsClientToServer = value;
			}
		}

		public string[] EncryptionAlgorithmsServerToClient
		{
			get
			{
				return this.encryptionAlgorithmsServerToClient;
			}
			private set
			{
				this.encryptionAlgorithmsServerToClient = value;
			}
		}

		public string[] MacAlgorithmsClientToServer
		{
			get
			{
				return this.macAlgorithmsClientToServer;
			}
			private set
			{
				this.macAlgorithmsClientToServer = value;
			}
		}

		public string[] MacAlgorithmsServerToClient
		{
			get
			{
				return this.macAlgorithmsServerToClient;
			}
			private set
			{
				this.macAlgorithmsServerToClient = value;
			}
		}

		public string[] CompressionAlgorithmsClientToServer
		{
			get
			{
				return this.compressionAlgorithmsClientToServer;
			}
			private set
			{
				this.compressionAlgorithmsClientToServer = value;
			}
		}

		public string[] CompressionAlgorithmsServerToClient
		{
			get
			{
				return this.compressionAlgorithmsServerToClient;
			}
			private set
			{
				this.compressionAlgorithmsServerToClient = value;
			}
		}

		/// <summary>
		/// The field order must mirror the reader constructor exactly. The trailing zero is the
		/// reserved 32-bit field that ReadReserved consumes on the receiving side.
		/// </summary>
		protected override void InnerSerialize(PacketBuffer writer)
		{
			writer.WriteRawBytes(this.cookie, 0, this.cookie.Length);
			writer.WriteNameList(this.KexAlgorithms);
			writer.WriteNameList(this.HostKeyAlgorithms);
			writer.WriteNameList(this.EncryptionAlgorithmsClientToServer);
			writer.WriteNameList(this.EncryptionAlgorithmsServerToClient);
			writer.WriteNameList(this.MacAlgorithmsClientToServer);
			writer.WriteNameList(this.MacAlgorithmsServerToClient);
			writer.WriteNameList(this.CompressionAlgorithmsClientToServer);
			writer.WriteNameList(this.CompressionAlgorithmsServerToClient);
			writer.WriteNameList(this.languagesClientToServer);
			writer.WriteNameList(this.languagesServerToClient);
			writer.WriteBoolean(this.firstKexPacketFollows);
			writer.WriteInt32(0);
		}

		/// <summary>
		/// Reads in wire order; a truncated or malformed list becomes an SshException with
		/// PacketParseError.
		/// </summary>
		public MSG_KEXINIT(PacketBuffer reader) : base(PacketType.KexInit)
		{
			try
			{
				// Read as raw bytes because the cookie has no length prefix.
				this.cookie = reader.ReadBytes(16);
				this.KexAlgorithms = reader.ReadNameList();
				this.HostKeyAlgorithms = reader.ReadNameList();
				this.EncryptionAlgorithmsClientToServer = reader.ReadNameList();
				this.EncryptionAlgorithmsServerToClient = reader.ReadNameList();
				this.MacAlgorithmsClientToServer = reader.ReadNameList();
				this.MacAlgorithmsServerToClient = reader.ReadNameList();
				this.CompressionAlgorithmsClientToServer = reader.ReadNameList();
				this.CompressionAlgorithmsServerToClient = reader.ReadNameList();
				this.languagesClientToServer = reader.ReadNameList();
				this.languagesServerToClient = reader.ReadNameList();
				this.firstKexPacketFollows = reader.ReadBoolean();
				reader.ReadReserved();
			}
			catch (ReaderException ex)
			{
				throw new SshException(false, SshProblem.PacketParseError, "Error while parsing packet.", ex);
			}
		}

		/// <summary>
		/// One list for each kind of algorithm serves both directions, so each pair of direction
		/// properties refers to the same array instance.
		/// </summary>
		public MSG_KEXINIT(string[] kexAlgs, string[] hostKeyAlgs, string[] cipherAlgs, string[] macAlgs, string[] comprAlgs) : base(PacketType.KexInit)
		{
			// Each instance gets a fresh random cookie.
			this.cookie = CryptoHelper.GetRandomBytes(16);
			this.KexAlgorithms = kexAlgs;
			this.HostKeyAlgorithms = hostKeyAlgs;
			this.EncryptionAlgorithmsClientToServer = cipherAlgs;
			this.EncryptionAlgorithmsServerToClient = cipherAlgs;
			this.MacAlgorithmsClientToServer = macAlgs;
			this.MacAlgorithmsServerToClient = macAlgs;
			this.CompressionAlgorithmsClientToServer = comprAlgs;
			this.CompressionAlgorithmsServerToClient = comprAlgs;
			this.languagesClientToServer = new string[0];
			// Both language fields share one empty array.
			this.languagesServerToClient = this.languagesClientToServer;
		}

		public bool FirstKexPacketFollows
		{
			get
			{
				return this.firstKexPacketFollows;
			}
		}

		/// <summary>
		/// Returns the first entry of the list, or null when the list is empty; a null list throws
		/// NullReferenceException.
		/// </summary>
		public string PreferredKexAlgorithm
		{
			get
			{
				if (this.KexAlgorithms.Length == 0)
				{
					return null;
				}
				return this.KexAlgorithms[0];
			}
		}

		public string PreferredHostKeyAlgorithm
		{
			get
			{
				if (this.HostKeyAlgorithms.Length == 0)
				{
					return null;
				}
				return this.HostKeyAlgorithms[0];
			}
		}

		/// <summary>
		/// Walks the peer's list in order and returns the first name also found in ours, so the
		/// peer's order decides. For example, theirs [a, b] and ours [b, a] give a. Returns null
		/// when nothing matches or theirs is empty.
		/// </summary>
		private static string FindFirstMatch(string[] theirs, string[] ours)
		{
			foreach (string value in theirs)
			{
				if (Array.IndexOf<string>(ours, value) >= 0)
				{
					return value;
				}
			}
			return null;
		}

		/// <summary>
		/// True only when this instance lists ext-info-s and the peer lists ext-info-c; which side
		/// plays which role depends on which object is this and which is the argument.
		/// </summary>
		public bool SupportsExtInfo(MSG_KEXINIT peerAlgs)
		{
			return Array.IndexOf<string>(this.KexAlgorithms, "ext-info-s") >= 0 && Array.IndexOf<string>(peerAlgs.KexAlgorithms, "ext-info-c") >= 0;
		}

		/// <summary>
		/// Same check with the strict key-exchange markers: the server marker must be in this list
		/// and the client marker in the peer's list.
		/// </summary>
		public bool SupportsStrictKex(MSG_KEXINIT peerAlgs)
		{
			return Array.IndexOf<string>(this.KexAlgorithms, "kex-strict-s-v00@openssh.com") >= 0 && Array.IndexOf<string>(peerAlgs.KexAlgorithms, "kex-strict-c-v00@openssh.com") >= 0;
		}

		/// <summary>
		/// Checks only this instance's list, for the client strict marker.
		/// </summary>
		public bool IsStrictKexClient()
		{
			return Array.IndexOf<string>(this.KexAlgorithms, "kex-strict-c-v00@openssh.com") >= 0;
		}

		/// <summary>
		/// Every Negotiate method passes the peer's list first, so the peer's preference order
		/// wins; a null result means the two sides share no algorithm.
		/// </summary>
		public string NegotiateKexAlgorithm(MSG_KEXINIT peerAlgs)
		{
			return MSG_KEXINIT.FindFirstMatch(peerAlgs.KexAlgorithms, this.KexAlgorithms);
		}

		public string NegotiateHostKeyAlgorithm(MSG_KEXINIT peerAlgs)
		{
			return MSG_KEXINIT.FindFirstMatch(peerAlgs.HostKeyAlgorithms, this.HostKeyAlgorithms);
		}

		public string NegotiateEncryptionClientToServer(MSG_KEXINIT peerAlgs)
		{
			return MSG_KEXINIT.FindFirstMatch(peerAlgs.EncryptionAlgorithmsClientToServer, this.EncryptionAlgorithmsClientToServer);
		}

		public string NegotiateEncryptionServerToClient(MSG_KEXINIT peerAlgs)
		{
			return MSG_KEXINIT.FindFirstMatch(peerAlgs.EncryptionAlgorithmsServerToClient, this.EncryptionAlgorithmsServerToClient);
		}

		public string NegotiateMacClientToServer(MSG_KEXINIT peerAlgs)
		{
			return MSG_KEXINIT.FindFirstMatch(peerAlgs.MacAlgorithmsClientToServer, this.MacAlgorithmsClientToServer);
		}

		public string NegotiateMacServerToClient(MSG_KEXINIT peerAlgs)
		{
			return MSG_KEXINIT.FindFirstMatch(peerAlgs.MacAlgorithmsServerToClient, this.MacAlgorithmsServerToClient);
		}

		public string NegotiateCompressionClientToServer(MSG_KEXINIT peerAlgs)
		{
			return MSG_KEXINIT.FindFirstMatch(peerAlgs.CompressionAlgorithmsClientToServer, this.CompressionAlgorithmsClientToServer);
		}

		public string NegotiateCompressionServerToClient(MSG_KEXINIT peerAlgs)
		{
			return MSG_KEXINIT.FindFirstMatch(peerAlgs.CompressionAlgorithmsServerToClient, this.CompressionAlgorithmsServerToClient);
		}

		/// <summary>
		/// Arrays are cloned, so the returned info shares no array with this message; the language
		/// lists and the flag are left out.
		/// </summary>
		public SshEntityInfo ToEntityInfo()
		{
			return new SshClientInfo((string[])this.KexAlgorithms.Clone(), (string[])this.HostKeyAlgorithms.Clone(), (string[])this.EncryptionAlgorithmsClientToServer.Clone(), (string[])this.EncryptionAlgorithmsServerToClient.Clone(), (string[])this.MacAlgorithmsClientToServer.Clone(), (string[])this.MacAlgorithmsServerToClient.Clone(), (string[])this.CompressionAlgorithmsClientToServer.Clone(), (string[])this.CompressionAlgorithmsServerToClient.Clone());
		}
	}
}
