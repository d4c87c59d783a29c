/*
 * A synchronous client SSH session (RFC 4253). Connect opens a TCP connection, exchanges the
 * identification lines and KEXINIT with the server, runs the key exchange that the negotiation
 * picks, checks the server's host key signature and switches both directions to the negotiated
 * ciphers and MACs at NEWKEYS. Packets go through wfzbj (send) and xgztk (receive); the key
 * exchange classes drive the session through them.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using pririvia;
using Rebex.Net.Protocol;

namespace Rebex.Net
{
	/// <summary>
	/// Represents a client SSH session: the transport layer up to the negotiated keys.
	/// </summary>
	public class SshSession : IDisposable
	{
		private const int MaxIdentificationLength = 255;

		private const int MaxPreambleLines = 50;

		private const int MaxPacketLength = 256 * 1024;

		private const int PacketReserve = 1024;

		private const string StrictKeyExchangeClient = "kex-strict-c-v00@openssh.com";

		private readonly Logger logger;

		private SshParameters parameters;

		private int timeout;

		private Socket socket;

		private byte[] serverIdentification;

		private byte[] sessionId;

		private hahpd keyExchange;

		private bool keyExchangeRunning;

		private bool strictKeyExchange;

		private PacketEncoder sendCipher;

		private PacketEncoder receiveCipher;

		private byte[] receiveData;

		private SshServerInfo serverInfo;

		private SshPublicKey serverKey;

		private SshCipher cipher;

		/// <summary>
		/// Creates a session with default parameters.
		/// </summary>
		public SshSession()
			: this(new SshParameters())
		{
		}

		/// <summary>
		/// Creates a session with the given parameters.
		/// </summary>
		public SshSession(SshParameters parameters)
		{
			if (parameters == null)
			{
				throw new ArgumentNullException("parameters");
			}
			this.parameters = parameters;
			this.timeout = 60000;
			this.logger = new Logger(typeof(SshSession));
		}

		/// <summary>
		/// Gets or sets the parameters that the next key exchange offers.
		/// </summary>
		public SshParameters Parameters
		{
			get { return this.parameters; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				this.parameters = value;
			}
		}

		/// <summary>
		/// Gets or sets the timeout of network operations in milliseconds.
		/// </summary>
		public int Timeout
		{
			get { return this.timeout; }
			set
			{
				if (value <= 0)
				{
					throw new ArgumentOutOfRangeException("value");
				}
				this.timeout = value;
				if (this.socket != null)
				{
					this.socket.ReceiveTimeout = this.socket.SendTimeout = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the log writer.
		/// </summary>
		public ILogWriter LogWriter
		{
			get { return this.logger.Writer; }
			set { this.logger.Writer = value; }
		}

		/// <summary>
		/// Gets the algorithms the server offered, once connected.
		/// </summary>
		public SshServerInfo ServerInfo
		{
			get { return this.serverInfo; }
		}

		/// <summary>
		/// Gets the server's host key, once connected.
		/// </summary>
		public SshPublicKey ServerKey
		{
			get { return this.serverKey; }
		}

		/// <summary>
		/// Gets the negotiated algorithms, once connected.
		/// </summary>
		public SshCipher Cipher
		{
			get { return this.cipher; }
		}

		/// <summary>
		/// Gets whether the session is connected.
		/// </summary>
		public bool IsConnected
		{
			get { return this.socket != null && this.sessionId != null; }
		}

		/// <summary>
		/// Connects to the server and negotiates the session keys.
		/// </summary>
		public void Connect(string serverName, int port)
		{
			if (serverName == null)
			{
				throw new ArgumentNullException("serverName");
			}
			if (port <= 0 || port > 65535)
			{
				throw new ArgumentOutOfRangeException("port");
			}
			if (this.socket != null)
			{
				throw new InvalidOperationException("The session is already connected.");
			}

			this.lysdr(LogLevel.Info, "Connecting to {0}:{1}.", new object[] { serverName, port });
			Socket connection = new Socket(SocketType.Stream, ProtocolType.Tcp);
			try
			{
				IAsyncResult pending = connection.BeginConnect(serverName, port, null, null);
				if (!pending.AsyncWaitHandle.WaitOne(this.timeout))
				{
					throw new SshException(SshProblem.mdzcw, "Connection attempt timed out.");
				}
				connection.EndConnect(pending);
				connection.NoDelay = true;
				connection.ReceiveTimeout = connection.SendTimeout = this.timeout;
			}
			catch (SocketException ex)
			{
				connection.Close();
				throw new SshException(SshProblem.mdzcw, ex.Message, ex);
			}
			catch
			{
				connection.Close();
				throw;
			}

			this.socket = connection;
			this.sendCipher = new NoneEncoder();
			this.receiveCipher = new NoneEncoder();
			this.receiveData = new byte[PacketReserve];
			try
			{
				string identification = this.parameters.kxrsm();
				byte[] clientIdentification = Encoding.ASCII.GetBytes(identification);
				byte[] line = Encoding.ASCII.GetBytes(identification + "\r\n");
				this.Send(line, line.Length);
				this.serverIdentification = this.ReadIdentification();
				this.Negotiate(clientIdentification, serverName);
			}
			catch (Exception ex)
			{
				this.Close();
				if (ex is SshException)
				{
					throw;
				}
				throw new SshException(SshProblem.mdzcw, ex.Message, ex);
			}
		}

		/// <summary>
		/// Disconnects from the server.
		/// </summary>
		public void Disconnect()
		{
			if (this.socket == null)
			{
				return;
			}
			try
			{
				this.wfzbj(new vztkn((uint)SshProblem.bfkcq, "Connection closed by the client."), false);
			}
			catch (SshException)
			{
			}
			catch (SocketException)
			{
			}
			this.Close();
		}

		/// <summary>
		/// Closes the connection.
		/// </summary>
		public void Dispose()
		{
			this.Disconnect();
		}

		internal void lysdr(LogLevel level, string format, object[] args)
		{
			this.logger.Log(level, "SSH", format, args);
		}

		/// <summary>
		/// Sends a packet. While a key exchange runs, only its own packets (keyExchange set) may
		/// go out (RFC 4253, section 7.1).
		/// </summary>
		internal void wfzbj(SshPacket packet, bool keyExchange)
		{
			if (this.keyExchangeRunning && !keyExchange)
			{
				throw new InvalidOperationException("Only key exchange packets can be sent while keys are being exchanged.");
			}
			byte[] payload = packet.GetBytes(Encoding.UTF8);
			this.lysdr(LogLevel.Verbose, "Sending packet {0} ({1} bytes).", new object[] { payload[0], payload.Length });
			this.SendPacket(payload);
		}

		/// <summary>
		/// Receives the payload of the next packet, passing over IGNORE, DEBUG and UNIMPLEMENTED and
		/// turning DISCONNECT into an SshException. A key exchange packet (jkkrf) must be one of
		/// the exchange's own messages (30 to 49).
		/// </summary>
		internal byte[] xgztk(epwuc kind)
		{
			while (true)
			{
				byte[] payload = this.ReceivePacket();
				if (payload.Length == 0)
				{
					throw new SshException(true, SshProblem.PacketParseError, "Received an empty packet.");
				}
				byte type = payload[0];
				this.lysdr(LogLevel.Verbose, "Received packet {0} ({1} bytes).", new object[] { type, payload.Length });
				switch (type)
				{
				case 1:
					vztkn disconnect = new vztkn(payload, 0, payload.Length, Encoding.UTF8);
					this.Close();
					throw new SshException(disconnect.npekl, StringUtil.Format("The server closed the connection: {0} ({1}).", disconnect.qowbw, (int)disconnect.npekl));
				case 2:
				case 3:
				case 4:
					// The strict key exchange takes no other packets until the first NEWKEYS.
					if (this.strictKeyExchange && this.keyExchangeRunning)
					{
						throw new SshException(true, SshProblem.PacketParseError, StringUtil.Format("Unexpected packet {0} during strict key exchange.", type));
					}
					continue;
				}
				if (kind == epwuc.jkkrf)
				{
					if (this.keyExchange == null || type < 30 || type > 49)
					{
						throw new SshException(true, SshProblem.PacketParseError, StringUtil.Format("Unexpected packet {0} during key exchange.", type));
					}
				}
				else if (this.keyExchangeRunning && type >= 30 && type <= 49)
				{
					throw new SshException(true, SshProblem.PacketParseError, StringUtil.Format("Unexpected key exchange packet {0}.", type));
				}
				return payload;
			}
		}

		/// <summary>
		/// Ends the messages of the running key exchange.
		/// </summary>
		internal void nnatg()
		{
			this.keyExchange = null;
		}

		/// <summary>
		/// Sends KEXINIT, reads the server's, runs the negotiated key exchange and switches to the
		/// new keys.
		/// </summary>
		private void Negotiate(byte[] clientIdentification, string serverName)
		{
			this.keyExchangeRunning = true;
			pwccj clientInit = new pwccj(this.parameters, serverName);
			byte[] clientInitPayload = clientInit.GetBytes(Encoding.UTF8);
			this.SendPacket(clientInitPayload);

			byte[] serverInitPayload = this.xgztk(epwuc.wragq);
			pwccj serverInit = new pwccj(serverInitPayload, 0, serverInitPayload.Length, Encoding.UTF8);
			PacketBuffer reader = new PacketBuffer(serverInitPayload);
			reader.ReadByte();
			this.serverInfo = new SshServerInfo(new MSG_KEXINIT(reader));
			bool strict = serverInit.oawtv() && Array.IndexOf(clientInit.hbbfj, StrictKeyExchangeClient) >= 0;
			this.strictKeyExchange = strict;
			if (strict && this.receiveCipher.SequenceNumber != 0)
			{
				throw new SshException(true, SshProblem.PacketParseError, "KEXINIT was not the server's first packet of the strict key exchange.");
			}

			SshKeyExchangeAlgorithm kexAlgorithm;
			SshHostKeyAlgorithm hostKeyAlgorithm;
			string kexName, hostKeyName;
			hahpd exchange = serverInit.pkwvi(clientInit, out kexAlgorithm, out kexName, out hostKeyAlgorithm, out hostKeyName);
			if (exchange == null)
			{
				throw new SshException(true, SshProblem.andnk, "The server supports none of the key exchange or host key algorithms the client offers.");
			}
			zvfnd encryptionClientToServer = serverInit.twiyg(clientInit, this.parameters);
			zvfnd encryptionServerToClient = serverInit.dmgfv(clientInit, this.parameters);
			if (encryptionClientToServer == null || encryptionServerToClient == null)
			{
				throw new SshException(true, SshProblem.andnk, "The server supports none of the ciphers the client offers.");
			}
			hqnmd macClientToServer = serverInit.hnumg(clientInit);
			hqnmd macServerToClient = serverInit.zbjya(clientInit);
			string compressionClientToServer = serverInit.eosxq(clientInit);
			string compressionServerToClient = serverInit.klbud(clientInit);

			// A wrongly guessed first exchange packet of the server is passed over (RFC 4253,
			// section 7).
			if (serverInit.wypqx && !serverInit.wrnna(clientInit))
			{
				this.ReceivePacket();
			}

			this.keyExchange = exchange;
			SharedSecretHasher hasher;
			byte[] exchangeHash;
			exchange.urxpy(this, clientIdentification, this.serverIdentification, clientInitPayload, serverInitPayload, out hasher, out exchangeHash, out this.serverKey);
			this.keyExchange = null;
			this.lysdr(LogLevel.Info, "Server host key fingerprint: {0}.", new object[] { this.serverKey.Fingerprint });
			if (this.sessionId == null)
			{
				this.sessionId = exchangeHash;
			}

			KeyDeriver keys = hasher.CreateKeyDeriver(exchangeHash, this.sessionId);
			this.SendPacket(new hmzqb().GetBytes(Encoding.UTF8));
			this.ActivateWriteKeys(keys, encryptionClientToServer, macClientToServer, compressionClientToServer, strict);
			byte[] newKeys = this.xgztk(epwuc.wragq);
			new hmzqb(newKeys, 0, newKeys.Length, Encoding.UTF8);
			this.ActivateReadKeys(keys, encryptionServerToClient, macServerToClient, compressionServerToClient, strict);
			hasher.Release();
			this.keyExchangeRunning = false;

			this.cipher = new SshCipher(macServerToClient, macClientToServer, encryptionServerToClient, encryptionClientToServer, kexAlgorithm, kexName, hostKeyAlgorithm, hostKeyName, compressionServerToClient != null, compressionClientToServer != null, strict);
			this.lysdr(LogLevel.Debug, "Cipher info: {0}", new object[] { this.cipher });
		}

		/// <summary>
		/// Gives the cipher and the MAC of one direction their keys (RFC 4253, section 7.2): the
		/// IV, the key and the MAC key under the given letters.
		/// </summary>
		private static void SetKeys(KeyDeriver keys, zvfnd encryption, hqnmd mac, char first)
		{
			encryption.vrypt(keys.DeriveKey(first, encryption.gvblp));
			encryption.ytrgs(keys.DeriveKey((char)(first + 2), encryption.wmlfh));
			if (!encryption.ylxfy)
			{
				if (mac == null)
				{
					throw new SshException(true, SshProblem.andnk, "The server supports none of the MAC algorithms the client offers.");
				}
				mac.hxvod = keys.DeriveKey((char)(first + 4), mac.djezv);
			}
		}

		private void ActivateWriteKeys(KeyDeriver keys, zvfnd encryption, hqnmd mac, string compression, bool strict)
		{
			SetKeys(keys, encryption, mac, 'A');
			this.sendCipher = encryption.vuvsu(this.sendCipher, mac, compression != null ? (int?)this.parameters.CompressionLevel : null);
			if (strict)
			{
				this.sendCipher.ResetSequenceNumber();
			}
			this.sendCipher.EnableCompression();
		}

		private void ActivateReadKeys(KeyDeriver keys, zvfnd encryption, hqnmd mac, string compression, bool strict)
		{
			SetKeys(keys, encryption, mac, 'B');
			this.receiveCipher = encryption.ilgxs(this.receiveCipher, mac, compression != null);
			if (strict)
			{
				this.receiveCipher.ResetSequenceNumber();
			}
			this.receiveCipher.EnableCompression();
		}

		/// <summary>
		/// Reads the server's identification line; other lines may come first (RFC 4253, section
		/// 4.2). Returns the line without its end.
		/// </summary>
		private byte[] ReadIdentification()
		{
			for (int lines = 0; lines < MaxPreambleLines; lines++)
			{
				byte[] line = new byte[MaxIdentificationLength + 2];
				int length = 0;
				while (true)
				{
					this.ReceiveExactly(line, length, 1);
					if (line[length] == (byte)'\n')
					{
						break;
					}
					if (++length == line.Length)
					{
						throw new SshException(true, SshProblem.uabbf, "Invalid SSH identification string (too long).");
					}
				}
				if (length > 0 && line[length - 1] == (byte)'\r')
				{
					length--;
				}
				string text = Encoding.UTF8.GetString(line, 0, length);
				if (!text.StartsWith("SSH-", StringComparison.Ordinal))
				{
					continue;
				}
				this.lysdr(LogLevel.Debug, "Server SSH version: {0}", new object[] { text });
				if (!text.StartsWith("SSH-2.0-", StringComparison.Ordinal) && !text.StartsWith("SSH-1.99-", StringComparison.Ordinal))
				{
					throw new SshException(true, SshProblem.uabbf, "Unsupported SSH protocol version.");
				}
				byte[] identification = new byte[length];
				Array.Copy(line, identification, length);
				return identification;
			}
			throw new SshException(true, SshProblem.uabbf, "The server sent no SSH identification string.");
		}

		/// <summary>
		/// Sends the payload as a binary packet (RFC 4253, section 6) through the current encoder.
		/// </summary>
		private void SendPacket(byte[] payload)
		{
			byte[] packet = new byte[payload.Length + PacketReserve];
			int length = this.sendCipher.Encode(payload, payload.Length, packet);
			this.Send(packet, length);
		}

		/// <summary>
		/// Receives a binary packet through the current decoder: first the head that tells the
		/// packet's length, then the rest.
		/// </summary>
		private byte[] ReceivePacket()
		{
			int head = this.receiveCipher.GetHeadSize(this.receiveData, 0, this.receiveCipher.PaddingBlockSize);
			this.ReceiveExactly(this.receiveData, 0, head);
			int length = this.receiveCipher.DecodeLength(this.receiveData, 0, head);
			if (length > MaxPacketLength || length < head)
			{
				throw new SshException(true, SshProblem.PacketParseError, StringUtil.Format("Invalid packet length {0}.", length));
			}
			if (this.receiveData.Length < length)
			{
				byte[] larger = new byte[length];
				Array.Copy(this.receiveData, larger, head);
				this.receiveData = larger;
			}
			this.ReceiveExactly(this.receiveData, head, length - head);
			byte[] decoded;
			int count = this.receiveCipher.DecodePayload(new ArraySegment<byte>(this.receiveData, 0, length), out decoded);
			byte[] payload = new byte[count];
			Array.Copy(decoded, payload, count);
			return payload;
		}

		private void Send(byte[] data, int count)
		{
			try
			{
				this.socket.Send(data, 0, count, SocketFlags.None);
			}
			catch (SocketException ex)
			{
				throw new SshException(SshProblem.mdzcw, ex.Message, ex);
			}
		}

		private void ReceiveExactly(byte[] buffer, int offset, int count)
		{
			while (count > 0)
			{
				int received;
				try
				{
					received = this.socket.Receive(buffer, offset, count, SocketFlags.None);
				}
				catch (SocketException ex)
				{
					if (ex.SocketErrorCode == SocketError.TimedOut || ex.SocketErrorCode == SocketError.WouldBlock)
					{
						throw new SshException(SshProblem.mdzcw, "The server did not answer in time.", ex);
					}
					throw new SshException(SshProblem.mdzcw, ex.Message, ex);
				}
				if (received == 0)
				{
					throw new SshException(SshProblem.mdzcw, "The server closed the connection.");
				}
				offset += received;
				count -= received;
			}
		}

		private void Close()
		{
			Socket connection = this.socket;
			this.socket = null;
			this.sessionId = null;
			if (connection != null)
			{
				connection.Close();
				this.sendCipher.Close();
				this.receiveCipher.Close();
			}
		}
	}
}
