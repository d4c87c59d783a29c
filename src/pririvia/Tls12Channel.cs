using System;
using System.IO;
using Rebex.Net;
using TlsBulkCipherMode = Rebex.Net.Tls13.CryptoProtocol.TlsBulkCipherMode;
using TlsBulkCipherAlgorithm = Rebex.Net.Tls13.CryptoProtocol.TlsBulkCipherAlgorithm;
using Rebex.Security.Certificates;

namespace pririvia
{
	/// <summary>
	/// The TLS 1.0-1.2 connection over a stream, shared by the client and server handshake drivers: the
	/// record layer with its ciphers, the handshake transcript, the keys (master secret, key block, Finished)
	/// checked against <see cref="HandshakeStateMachine"/>, then application data and closure.
	/// </summary>
	internal abstract class Tls12Channel : IDisposable
	{
		private const int MaxRecord = 16384;
		private const int MaxHandshake = 262144;

		protected readonly Stream stream;
		protected readonly TlsParameters parameters;
		private readonly TlsConnectionEnd role;
		private Tls12HandshakeState state;
		private readonly MemoryStream transcript = new MemoryStream();
		private readonly byte[] record = new byte[5 + MaxRecord + 2048 + 256];
		private byte[] handshakeData = new byte[0];
		private byte[] applicationData = new byte[0];
		private int applicationOffset;
		private qiyjm readCipher;
		private qiyjm writeCipher;
		private qiyjm pendingReadCipher;
		private qiyjm pendingWriteCipher;
		private bool closed;

		protected TlsProtocol protocol = TlsProtocol.TLS10;
		protected TlsCipher cipher = TlsCipher.None;
		protected byte[] clientRandom;
		protected byte[] serverRandom;
		protected byte[] masterSecret;
		protected bool extendedMasterSecret;
		protected CertificateChain remoteChain;
		protected TlsSession session;
		protected string applicationProtocol;

		protected Tls12Channel(Stream stream, TlsParameters parameters, TlsConnectionEnd role)
		{
			this.stream = stream;
			this.parameters = parameters;
			this.role = role;
			HandshakeStateMachine.Initialize(ref this.state, role);
			this.state = role == TlsConnectionEnd.Client ? Tls12HandshakeState.afvud : Tls12HandshakeState.otsey;
		}

		/// <summary>
		/// The negotiated cipher; <see cref="TlsCipher.None"/> before the handshake.
		/// </summary>
		public TlsCipher Cipher
		{
			get { return this.cipher; }
		}

		public TlsSession Session
		{
			get { return this.session; }
		}

		public CertificateChain RemoteCertificateChain
		{
			get { return this.remoteChain; }
		}

		public string ApplicationProtocol
		{
			get { return this.applicationProtocol; }
		}

		/// <summary>
		/// Whether the handshake resumed an earlier session.
		/// </summary>
		public bool IsResumed { get; protected set; }

		/// <summary>
		/// Runs the handshake; a failure sends the matching fatal alert before it is thrown.
		/// </summary>
		public void Negotiate()
		{
			try
			{
				this.Handshake();
			}
			catch (TlsException ex)
			{
				this.SendAlert(ex.Alert != null ? ex.Alert.Description : TlsAlertDescription.HandshakeFailure);
				throw;
			}
			catch (Exception ex) when (ex is IOException || ex is System.Net.Sockets.SocketException)
			{
				this.closed = true;
				throw new TlsException(TlsAlertDescription.HandshakeFailure, ex);
			}
		}

		protected abstract void Handshake();

		private void SendAlert(TlsAlertDescription description)
		{
			if (this.closed)
				return;
			this.closed = true;
			try
			{
				this.WriteRecord(ContentType.Alert, new byte[] { (byte)tcpcj.Fatal, (byte)description }, 0, 2);
			}
			catch (IOException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
		}

		private bool ReadFully(byte[] buffer, int offset, int count)
		{
			while (count > 0)
			{
				int n = this.stream.Read(buffer, offset, count);
				if (n <= 0)
					return false;
				offset += n;
				count -= n;
			}
			return true;
		}

		/// <summary>
		/// Reads one record, opens it and returns its content length (the content is at offset 5); -1 when
		/// the stream ended before a record.
		/// </summary>
		private int ReadRecord(out ContentType type)
		{
			type = 0;
			if (!this.ReadFully(this.record, 0, 1))
				return -1;
			if (!this.ReadFully(this.record, 1, 4))
				throw new TlsException(TlsAlertDescription.DecodeError, "Truncated TLS record.");
			type = (ContentType)this.record[0];
			int length = (this.record[3] << 8) + this.record[4];
			if (this.record[1] != 3 || length > MaxRecord + 2048 || type < ContentType.ChangeCipherSpec || type > ContentType.ApplicationData)
				throw new TlsException(TlsAlertDescription.DecodeError, "Invalid TLS record.");
			if (!this.ReadFully(this.record, 5, length))
				throw new TlsException(TlsAlertDescription.DecodeError, "Truncated TLS record.");
			if (this.readCipher != null)
				length = this.readCipher.yvkkq(this.record, 5 + length) - 5;
			if (length > MaxRecord)
				throw new TlsException(TlsAlertDescription.DecodeError, "Invalid TLS record.");
			return length;
		}

		private void WriteRecord(ContentType type, byte[] data, int offset, int count)
		{
			while (true)
			{
				int n = Math.Min(count, MaxRecord);
				byte[] buffer = new byte[5 + n + 2048];
				buffer[0] = (byte)type;
				buffer[1] = (byte)((int)this.protocol >> 8);
				buffer[2] = (byte)this.protocol;
				buffer[3] = (byte)(n >> 8);
				buffer[4] = (byte)n;
				Array.Copy(data, offset, buffer, 5, n);
				int length = this.writeCipher == null ? 5 + n : this.writeCipher.yvkkq(buffer, 5 + n);
				this.stream.Write(buffer, 0, length);
				offset += n;
				count -= n;
				if (count == 0)
					break;
			}
			this.stream.Flush();
		}

		/// <summary>
		/// Sends a handshake message after the state machine allowed it, and adds it to the transcript.
		/// </summary>
		protected void Send(yjfte message)
		{
			HandshakeStateMachine.ProcessSent(ref this.state, message, this.role);
			byte[] data = message.ToArray();
			this.transcript.Write(data, 0, data.Length);
			this.WriteRecord(ContentType.Handshake, data, 0, data.Length);
		}

		/// <summary>
		/// Sends ChangeCipherSpec and protects the following records with the pending keys.
		/// </summary>
		protected void SendChangeCipherSpec()
		{
			HandshakeStateMachine.ProcessSent(ref this.state, ChangeCipherSpecMessage.Instance, this.role);
			this.WriteRecord(ContentType.ChangeCipherSpec, new byte[] { 1 }, 0, 1);
			this.writeCipher = this.pendingWriteCipher;
		}

		/// <summary>
		/// Reads the next handshake message (header included) and gives its type; a ChangeCipherSpec on the
		/// way switches the reading keys when the state machine allows it.
		/// </summary>
		protected byte[] Receive(out HandshakeType type)
		{
			while (this.handshakeData.Length < 4 || this.handshakeData.Length < 4 + (this.handshakeData[1] << 16) + (this.handshakeData[2] << 8) + this.handshakeData[3])
			{
				ContentType contentType;
				int length = this.ReadRecord(out contentType);
				if (length < 0 || this.closed)
					throw new TlsException(TlsAlertDescription.HandshakeFailure, "The connection was closed by the remote end.");
				switch (contentType)
				{
					case ContentType.Handshake:
						if (this.handshakeData.Length > MaxHandshake)
							throw new TlsException(TlsAlertDescription.DecodeError, "Handshake message too long.");
						byte[] joined = new byte[this.handshakeData.Length + length];
						this.handshakeData.CopyTo(joined, 0);
						Array.Copy(this.record, 5, joined, this.handshakeData.Length, length);
						this.handshakeData = joined;
						break;
					case ContentType.ChangeCipherSpec:
						if (length != 1 || this.record[5] != 1 || this.handshakeData.Length != 0)
							throw new TlsException(TlsAlertDescription.fwcsd, "Unexpected ChangeCipherSpec.");
						HandshakeStateMachine.ProcessReceived(ref this.state, ChangeCipherSpecMessage.Instance, this.role);
						this.readCipher = this.pendingReadCipher;
						break;
					case ContentType.Alert:
						this.ReceiveAlert(length);
						break;
					default:
						throw new TlsException(TlsAlertDescription.fwcsd, "Unexpected application data.");
				}
			}
			int total = 4 + (this.handshakeData[1] << 16) + (this.handshakeData[2] << 8) + this.handshakeData[3];
			byte[] message = new byte[total];
			Array.Copy(this.handshakeData, message, total);
			byte[] rest = new byte[this.handshakeData.Length - total];
			Array.Copy(this.handshakeData, total, rest, 0, rest.Length);
			this.handshakeData = rest;
			type = (HandshakeType)message[0];
			return message;
		}

		/// <summary>
		/// Checks a received message against the state machine and adds it to the transcript.
		/// </summary>
		protected void Accept(yjfte message, byte[] data)
		{
			HandshakeStateMachine.ProcessReceived(ref this.state, message, this.role);
			this.transcript.Write(data, 0, data.Length);
		}

		/// <summary>
		/// Puts handshake bytes that were already received before those the stream gives.
		/// </summary>
		protected void Prefill(byte[] handshakeBytes)
		{
			this.handshakeData = handshakeBytes;
		}

		/// <summary>
		/// Takes a message that was already sent (the ClientHello of a TLS 1.3 attempt) into the state and the transcript.
		/// </summary>
		protected void Sent(yjfte message, byte[] data)
		{
			HandshakeStateMachine.ProcessSent(ref this.state, message, this.role);
			this.transcript.Write(data, 0, data.Length);
		}

		private void ReceiveAlert(int length)
		{
			if (length != 2)
				throw new TlsException(TlsAlertDescription.DecodeError, "Invalid alert.");
			if (this.record[6] == 0)
			{
				this.closed = true;
				return;
			}
			if (this.record[5] != (byte)tcpcj.Warning)
			{
				this.closed = true;
				throw new TlsException((tcpcj)this.record[5], (TlsAlertDescription)this.record[6], StringUtil.Format("Fatal error '{0}' has been reported by the remote connection end.", (TlsAlertDescription)this.record[6]));
			}
		}

		/// <summary>
		/// The handshake messages sent and received so far, as CertificateVerify signs them.
		/// </summary>
		protected byte[] TranscriptBytes()
		{
			return this.transcript.ToArray();
		}

		protected byte[] TranscriptHash()
		{
			return TlsPrf.Hash(this.cipher.HashAlgorithm, this.transcript.ToArray());
		}

		protected byte[] Prf(byte[] secret, string label, byte[] seed, int length)
		{
			return TlsPrf.Derive(this.cipher.HashAlgorithm, secret, label, seed, length);
		}

		/// <summary>
		/// Derives the master secret from the premaster secret (RFC 5246 8.1; with the session hash of RFC 7627
		/// when extended_master_secret was agreed) and then the keys.
		/// </summary>
		protected void DeriveMasterSecret(byte[] premasterSecret)
		{
			if (this.extendedMasterSecret)
				this.masterSecret = this.Prf(premasterSecret, "extended master secret", this.TranscriptHash(), 48);
			else
				this.masterSecret = this.Prf(premasterSecret, "master secret", ByteUtil.dhset(this.clientRandom, this.serverRandom), 48);
			Array.Clear(premasterSecret, 0, premasterSecret.Length);
			this.DeriveKeys();
		}

		/// <summary>
		/// Cuts the key block (RFC 5246 6.3) into the pending record ciphers of both directions.
		/// </summary>
		protected void DeriveKeys()
		{
			TlsCipher c = this.cipher;
			int macKeyLength = c.CipherMode == TlsBulkCipherMode.CBC ? c.MacLength : 0;
			int ivLength = c.CipherMode == TlsBulkCipherMode.CBC ? c.BlockSize : c.FixedIvLength;
			int keyLength = c.KeyMaterialLength;
			byte[] block = this.Prf(this.masterSecret, "key expansion", ByteUtil.dhset(this.serverRandom, this.clientRandom), 2 * (macKeyLength + keyLength + ivLength));
			byte[][] parts = new byte[6][];
			int[] lengths = { macKeyLength, macKeyLength, keyLength, keyLength, ivLength, ivLength };
			int pos = 0;
			for (int i = 0; i < 6; i++)
			{
				parts[i] = new byte[lengths[i]];
				Array.Copy(block, pos, parts[i], 0, lengths[i]);
				pos += lengths[i];
			}
			bool client = this.role == TlsConnectionEnd.Client;
			this.pendingWriteCipher = CreateCipher(c, true, parts[client ? 2 : 3], parts[client ? 4 : 5], parts[client ? 0 : 1]);
			this.pendingReadCipher = CreateCipher(c, false, parts[client ? 3 : 2], parts[client ? 5 : 4], parts[client ? 1 : 0]);
		}

		private static qiyjm CreateCipher(TlsCipher c, bool encrypt, byte[] key, byte[] iv, byte[] macKey)
		{
			if (c.CipherMode == TlsBulkCipherMode.CBC)
				return encrypt ? (qiyjm)new CbcRecordEncryptor(c, key, iv, macKey) : new CbcRecordDecryptor(c, key, iv, macKey);
			if (c.Cipher == TlsBulkCipherAlgorithm.Chacha20Poly1305)
			{
				ChaCha20Poly1305Transform chacha = new ChaCha20Poly1305Transform(key);
				return encrypt ? (qiyjm)new XorNonceRecordEncryptor(chacha, iv) : new XorNonceRecordDecryptor(chacha, iv);
			}
			AesGcmTransform gcm = new AesGcmTransform(key);
			return encrypt ? (qiyjm)new GcmRecordEncryptor(gcm, iv) : new GcmRecordDecryptor(gcm, iv);
		}

		/// <summary>
		/// The verify_data of a Finished message from the given side over the transcript so far.
		/// </summary>
		protected byte[] ComputeVerifyData(bool fromClient)
		{
			return this.Prf(this.masterSecret, fromClient ? "client finished" : "server finished", this.TranscriptHash(), 12);
		}

		protected void SendFinished()
		{
			this.Send(new FinishedMessage(this.ComputeVerifyData(this.role == TlsConnectionEnd.Client)));
		}

		/// <summary>
		/// Receives the peer's Finished and refuses it when its verify_data is wrong.
		/// </summary>
		protected void ReceiveFinished()
		{
			HandshakeType type;
			byte[] data = this.Receive(out type);
			if (type != HandshakeType.Finished)
				throw new TlsException(TlsAlertDescription.fwcsd, StringUtil.Format("Received unexpected {0}.", type));
			byte[] expected = this.ComputeVerifyData(this.role != TlsConnectionEnd.Client);
			FinishedMessage finished = new FinishedMessage(data, 0, data.Length);
			if (!System.Security.Cryptography.CryptographicOperations.FixedTimeEquals(expected, finished.VerifyData))
				throw new TlsException(TlsAlertDescription.DecryptError, "The Finished message is not valid.");
			this.Accept(finished, data);
		}

		/// <summary>
		/// The renegotiation_info (RFC 5746) and extended_master_secret (RFC 7627) extensions both sides send.
		/// </summary>
		protected void WriteCommonExtensions(PacketStream writer, bool extendedMasterSecret)
		{
			HelloExtensions.WriteRenegotiationInfo(writer, null, null);
			if (extendedMasterSecret)
				HelloExtensions.WriteExtendedMasterSecret(writer);
		}

		/// <summary>
		/// Sends application data in records of at most 16 KB.
		/// </summary>
		public void Send(byte[] buffer, int offset, int count)
		{
			if (this.closed)
				throw new TlsException(TlsAlertDescription.fwcsd, "The TLS connection is closed.");
			if (count > 0)
				this.WriteRecord(ContentType.ApplicationData, buffer, offset, count);
		}

		/// <summary>
		/// Receives application data; 0 once the peer sent close_notify or closed the stream.
		/// </summary>
		public int Receive(byte[] buffer, int offset, int count)
		{
			while (this.applicationOffset == this.applicationData.Length)
			{
				if (this.closed)
					return 0;
				ContentType type;
				int length = this.ReadRecord(out type);
				if (length < 0)
				{
					this.closed = true;
					return 0;
				}
				switch (type)
				{
					case ContentType.ApplicationData:
						this.applicationData = new byte[length];
						Array.Copy(this.record, 5, this.applicationData, 0, length);
						this.applicationOffset = 0;
						break;
					case ContentType.Alert:
						this.ReceiveAlert(length);
						break;
					case ContentType.Handshake:
						// a HelloRequest asks for renegotiation, which is declined by ignoring it
						if (length < 4 || this.record[5] != (byte)HandshakeType.HelloRequest)
							throw new TlsException(TlsAlertDescription.fwcsd, "Unexpected handshake message.");
						break;
					default:
						throw new TlsException(TlsAlertDescription.fwcsd, "Unexpected ChangeCipherSpec.");
				}
			}
			int n = Math.Min(count, this.applicationData.Length - this.applicationOffset);
			Array.Copy(this.applicationData, this.applicationOffset, buffer, offset, n);
			this.applicationOffset += n;
			return n;
		}

		/// <summary>
		/// The application data received and not yet read.
		/// </summary>
		public int Buffered
		{
			get { return this.applicationData.Length - this.applicationOffset; }
		}

		/// <summary>
		/// Sends close_notify once.
		/// </summary>
		public void Close()
		{
			if (this.closed)
				return;
			this.closed = true;
			try
			{
				this.WriteRecord(ContentType.Alert, new byte[] { (byte)tcpcj.Warning, 0 }, 0, 2);
			}
			catch (IOException)
			{
			}
		}

		public void Dispose()
		{
			this.Close();
			if (this.readCipher != null)
				this.readCipher.qqmlq();
			if (this.writeCipher != null)
				this.writeCipher.qqmlq();
		}
	}
}
