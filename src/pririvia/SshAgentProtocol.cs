/*
 * Implements the client side of the SSH agent protocol. Each public operation rents a pooled
 * buffer and writes a four-byte length, a message type byte and its own fields. It then hands the
 * buffer to the abstract SendRequest, checks the reply type and parses the body. Exchange is the
 * shared transport routine, driving a communicator such as PageantCommunicator and reading first
 * the length prefix and then the body into a pooled buffer. Every operation wraps failures in
 * SshException and returns both the request and the response buffers to the pool in finally.
 * SshAgentKey wraps a listed key and signs through the client that listed it.
 */
using System;
using Rebex;
using Rebex.Net;

namespace pririvia
{
	internal abstract class SshAgentProtocolClient
	{
		public const int DefaultTimeout = 200;

		public const string UnexpectedResponseTypeMessage = "Unexpected response from SSH Agent Protocol. Expected type '{0}', but was '{1}'.";
		public const string SendRequestFailedMessage = "Sending SSH Agent protocol request message failed. See inner exception for details.";
		public const string EmptyResponseMessage = "Response from the SSH agent is empty. Cannot read message length.";
		public const string OperationFailedMessage = "The SSH agent protocol operation failed. See inner exception for details.";
		public const string MessageSizeExceededMessage = "SSH Agent protocol response message size exceeded max allowed message size. Current message size: '{0}' bytes. Max allowed size: '{1}' bytes.";
		public const string AgentFailureMessage = "The SSH agent protocol operation failed. SSH Agent returns SSH_AGENT_FAILURE (5) error.";
		private const string ExtensionFailureMessage = "The processing of the extension {0} failed. SSH Agent returns SSH_AGENT_EXTENSION_FAILURE (28) error";
		private const string UnexpectedSuccessResponseMessage = "Unexpected SSH agent response message type. Expected 'MESSAGE_SSH_AGENT_SUCCESS' (6), but was: {0}";
		private const int InitialResponseBufferSize = 8192;

		private int _timeout;
		private SshAuthenticationAgentType _agentType;

		/// <summary>
		/// Implementations report transport failures through AgentResponse.Error instead of
		/// throwing; on success the caller owns Buffer and must release it.
		/// </summary>
		internal abstract AgentResponse SendRequest(ArraySlice<byte> request);

		protected SshAgentProtocolClient(SshAuthenticationAgentType agentType, int timeout = DefaultTimeout)
		{
			AgentType = agentType;
			// A timeout of zero or less falls back to DefaultTimeout, 200.
			Timeout = timeout <= 0 ? DefaultTimeout : timeout;
		}

		protected int Timeout
		{
			get { return _timeout; }
			private set { _timeout = value; }
		}

		protected SshAuthenticationAgentType AgentType
		{
			get { return _agentType; }
			private set { _agentType = value; }
		}

		public ArraySlice<byte> Sign(SshAgentKey publicKey, ArraySlice<byte> data, reiqy flags = reiqy.yxiyb)
		{
			if (publicKey == null)
			{
				throw new ArgumentNullException(nameof(publicKey));
			}

			byte[] keyBlob = publicKey.ppkfq();
			// The length counts the type byte and the key blob's 4-byte prefix (5), the blob, the
			// data's prefix and the data, and the 4-byte flags. For example, a 51-byte blob and 32
			// bytes of data give 96, and the buffer adds 4 for the outer prefix, making 100.
			int length = 5 + keyBlob.Length + 4 + data.Count + 4;
			ArraySlice<byte> request = RentBuffer(length + 4);
			// Initialised so that the finally block can pass response.Buffer to ReleaseBuffer on
			// every path, including failures before SendRequest.
			AgentResponse response = default;

			try
			{
				using PacketStream writer = lcclm.frcfx.ehtzr(request);
				WriteHeader(writer, length, SshAgentConstants.SSH2_AGENTC_SIGN_REQUEST);
				writer.aiftd(keyBlob);
				writer.pgreb(data.Array, data.Offset, data.Count);
				writer.WriteUInt32((uint)flags);

				response = SendRequest(request);

				ThrowIfSendFailed(response);
				using BigEndianDataReader reader = response.Reader;
				byte messageType = reader.chgzi();
				// CheckResponseType throws on SSH_AGENT_FAILURE and on unknown types, but it also
				// lets success and identity answers through, which is why the reply is checked
				// again for SSH2_AGENT_SIGN_RESPONSE.
				CheckResponseType(messageType);

				if (messageType != SshAgentConstants.SSH2_AGENT_SIGN_RESPONSE)
				{
					throw new SshException(StringUtil.Format(UnexpectedResponseTypeMessage, SshAgentConstants.SSH2_AGENT_SIGN_RESPONSE, messageType));
				}

				// The signature is read as a length-prefixed blob from the body.
				return reader.zzcdx();
			}
			catch (Exception ex)
			{
				// Every failure inside the try, including the SshExceptions thrown above, is
				// wrapped once more, so callers see OperationFailedMessage with the cause as the
				// inner exception.
				throw new SshException(OperationFailedMessage, ex);
			}
			finally
			{
				ReleaseBuffer(request);
				ReleaseBuffer(response.Buffer);
			}
		}

		public OneOrMany<SshAgentKey> GetKeys()
		{
			return this.RequestIdentities<SshAgentKey>();
		}

		public OneOrMany<qijcb> GetIdentities()
		{
			return this.RequestIdentities<qijcb>();
		}

		/// <summary>
		/// Sends a bare SSH2_AGENTC_REQUEST_IDENTITIES (length 1, type 11) and builds one
		/// SshAgentKey from each key blob and comment pair in the answer. TReturn must be
		/// SshAgentKey or a type it converts to with as; otherwise the entries are null.
		/// </summary>
		private OneOrMany<TReturn> RequestIdentities<TReturn>() where TReturn : class
		{
			ArraySlice<byte> request = RentBuffer(5);
			AgentResponse response = default;

			try
			{
				using PacketStream writer = lcclm.frcfx.ehtzr(request);
				WriteHeader(writer, 1, SshAgentConstants.SSH2_AGENTC_REQUEST_IDENTITIES);

				response = SendRequest(request);

				ThrowIfSendFailed(response);
				using BigEndianDataReader reader = response.Reader;
				byte messageType = reader.chgzi();
				CheckResponseType(messageType);

				if (messageType != SshAgentConstants.SSH2_AGENT_IDENTITIES_ANSWER)
				{
					throw new SshException(StringUtil.Format(UnexpectedResponseTypeMessage, SshAgentConstants.SSH2_AGENT_IDENTITIES_ANSWER, messageType));
				}

				uint count = reader.ReadUInt32();
				// Zero keys return the result of medna.rrboy and a single key is returned
				// directly, so an array is allocated only for two or more keys.
				if (count == 0)
				{
					return medna.rrboy<TReturn>();
				}
				bool single = count == 1;
				TReturn[] keys = null;
				if (!single)
				{
					keys = new TReturn[(long)((ulong)count)];
				}
				uint index = 0;
				while ((ulong)index < (ulong)count)
				{
					byte[] keyBlob = reader.zzcdx();
					string comment = EncodingTools.UTF8.GetString(reader.zzcdx());
					// Each key keeps a reference to this client, which its kqagi later uses to
					// sign.
					TReturn key = new SshAgentKey(keyBlob, comment, this) as TReturn;
					if (single)
					{
						return key;
					}
					keys[(int)index] = key;
					index += 1;
				}

				return keys;
			}
			catch (Exception ex)
			{
				throw new SshException(OperationFailedMessage, ex);
			}
			finally
			{
				ReleaseBuffer(request);
				ReleaseBuffer(response.Buffer);
			}
		}

		public void RemoveAllIdentities()
		{
			// Only the type byte follows the prefix, so the request is 5 bytes long.
			int length = 1;
			ArraySlice<byte> request = RentBuffer(length + 4);
			AgentResponse response = default;

			try
			{
				using PacketStream writer = lcclm.frcfx.ehtzr(request);

				WriteHeader(writer, length, SshAgentConstants.SSH2_AGENTC_REMOVE_ALL_IDENTITIES);

				response = SendRequest(request);

				ThrowIfSendFailed(response);
				using BigEndianDataReader reader = response.Reader;
				byte messageType = reader.chgzi();
				// Only CheckResponseType is applied: SSH_AGENT_FAILURE or an unknown type throws,
				// while any of the three accepted types ends the call normally.
				CheckResponseType(messageType);
				return;
			}
			catch (Exception ex)
			{
				throw new SshException(OperationFailedMessage, ex);
			}
			finally
			{
				ReleaseBuffer(request);
				ReleaseBuffer(response.Buffer);
			}
		}

		public void RemoveIdentity(SshAgentKey sshAutAgentKey)
		{
			if (sshAutAgentKey == null)
			{
				throw new ArgumentNullException(nameof(sshAutAgentKey));
			}

			byte[] keyBlob = sshAutAgentKey.ppkfq();
			// The type byte plus the blob's 4-byte prefix, then the blob itself.
			int length = 5 + keyBlob.Length;
			ArraySlice<byte> request = RentBuffer(length + 4);
			AgentResponse response = default(AgentResponse);
			try
			{
				using PacketStream writer = lcclm.frcfx.ehtzr(request);

				WriteHeader(writer, length, SshAgentConstants.SSH2_AGENTC_REMOVE_IDENTITY);
				writer.aiftd(keyBlob);
				response = SendRequest(request);
				ThrowIfSendFailed(response);
				using BigEndianDataReader reader = response.Reader;
				byte messageType = reader.chgzi();
				// The same acceptance rule as RemoveAllIdentities applies.
				CheckResponseType(messageType);
				return;
			}
			catch (Exception ex)
			{
				throw new SshException(OperationFailedMessage, ex);
			}
			finally
			{
				ReleaseBuffer(request);
				ReleaseBuffer(response.Buffer);
			}
		}

		public void Lock(string password)
		{
			SendLockRequest(password, SshAgentConstants.SSH_AGENTC_LOCK);
		}

		public void Unlock(string password)
		{
			SendLockRequest(password, SshAgentConstants.SSH_AGENTC_UNLOCK);
		}

		public ArraySlice<string> QueryExtensions()
		{
			try
			{
				// SendExtension hands back bytes that start with a message type, which is read
				// here and must be SSH_AGENT_SUCCESS.
				ArraySlice<byte> answer = SendExtension(SshAgentExtension.Query);
				using BigEndianDataReader reader = lcclm.cdvvz.eavur(answer);
				byte messageType = reader.chgzi();
				if (messageType != SshAgentConstants.SSH_AGENT_SUCCESS)
				{
					throw new SshException(StringUtil.Format(UnexpectedSuccessResponseMessage, messageType));
				}

				frkks<string, SharedArrayPoolAllocator<string>> names = tjbqw.hcxcx<string>(8);
				// The rest of the reply is a sequence of length-prefixed UTF-8 extension names,
				// read until gmdog.wsobb(reader) returns true.
				while (!gmdog.wsobb(reader))
				{
					byte[] nameBytes = reader.zzcdx();
					string item = EncodingTools.UTF8.GetString(nameBytes);
					names.iqvzq(item);
				}

				ArraySlice<string> collected = names.zkuhx();
				// The result is taken with Clone before names.kvwdz is called.
				ArraySlice<string> result = collected.Clone();
				names.kvwdz();
				return result;
			}
			catch (Exception innerException)
			{
				// Failures from SendExtension arrive already wrapped, so they end up two levels
				// deep under this exception.
				throw new SshException("Processing of Query extension failed. See inner exception for details.", innerException);
			}
		}

		public ArraySlice<byte> SendExtension(SshAgentExtension sshAgentExtension)
		{
			if (sshAgentExtension == null)
			{
				throw new ArgumentNullException(nameof(sshAgentExtension));
			}

			byte[] typeBytes = EncodingTools.UTF8.GetBytes(sshAgentExtension.ExtensionType);
			// The type byte and the name's prefix (5), the name, the contents' prefix (4) and the
			// contents. For example, a 5-byte name with 10 bytes of contents gives 24 and a
			// 28-byte buffer.
			int length = 5 + typeBytes.Length + 4 + sshAgentExtension.Contents.Count;
			ArraySlice<byte> request = RentBuffer(length + 4);
			AgentResponse response = default(AgentResponse);
			try
			{
				using PacketStream writer = lcclm.frcfx.ehtzr(request);
				WriteHeader(writer, length, SshAgentConstants.SSH_AGENTC_EXTENSION);
				writer.aiftd(typeBytes);
				writer.aiftd(sshAgentExtension.Contents.ToArray());
				response = SendRequest(request);
				BigEndianDataReader reader = response.Reader;
				ThrowIfSendFailed(response);
				byte messageType = reader.chgzi();
				// Only the two failure codes are rejected here; any other type is passed back for
				// the caller to judge.
				if (messageType == SshAgentConstants.SSH_AGENT_FAILURE)
				{
					throw new SshException(AgentFailureMessage);
				}

				if (messageType == SshAgentConstants.SSH_AGENT_EXTENSION_FAILURE)
				{
					throw new SshException(StringUtil.Format(ExtensionFailureMessage, sshAgentExtension.ExtensionType));
				}

				// nkkoq is decremented before the remainder is taken, and QueryExtensions reads a
				// message type from the start of the returned bytes.
				reader.nkkoq--;
				return gmdog.znaqf(reader).Clone();
			}
			catch (Exception ex)
			{
				throw new SshException(OperationFailedMessage, ex);
			}
			finally
			{
				ReleaseBuffer(request);
				ReleaseBuffer(response.Buffer);
			}
		}

		private void SendLockRequest(string password, byte messageType)
		{
			// Checked before the try, so an empty password raises ArgumentException directly
			// rather than wrapped.
			if (string.IsNullOrEmpty(password))
			{
				throw new ArgumentException(nameof(password));
			}

			byte[] passwordBytes = EncodingTools.UTF8.GetBytes(password);
			int length = 5 + passwordBytes.Length;
			ArraySlice<byte> request = RentBuffer(length + 4);
			AgentResponse response = default(AgentResponse);
			try
			{
				using PacketStream writer = lcclm.frcfx.ehtzr(request);
				WriteHeader(writer, length, messageType);
				writer.aiftd(passwordBytes);
				response = SendRequest(request);
				BigEndianDataReader reader = response.Reader;
				ThrowIfSendFailed(response);
				byte responseType = reader.chgzi();
				CheckResponseType(responseType);
				// Locking and unlocking count as done only on SSH_AGENT_SUCCESS, even though
				// CheckResponseType accepts other types.
				if (responseType != SshAgentConstants.SSH_AGENT_SUCCESS)
				{
					throw new SshException(StringUtil.Format(UnexpectedResponseTypeMessage, SshAgentConstants.SSH_AGENT_SUCCESS, responseType));
				}
			}
			catch (Exception ex)
			{
				throw new SshException(OperationFailedMessage, ex);
			}
			finally
			{
				ReleaseBuffer(request);
				ReleaseBuffer(response.Buffer);
			}
		}

		protected static void ReleaseBuffer(ArraySlice<byte> buffer)
		{
			// Buffers whose IsEmpty is set are skipped; Exchange uses the same test to tell that a
			// slice has been fully read.
			if (!buffer.IsEmpty)
			{
				jaqwi.wzhun(buffer);
				SharedArrayPool<byte>.Shared.awylk(buffer.Array, false);
			}
		}

		private static ArraySlice<byte> RentBuffer(int length)
		{
			return ArrayUtil.AsMemory<byte>(SharedArrayPool<byte>.Shared.ammrv(length), 0, length);
		}

		private static void ThrowIfSendFailed(AgentResponse response)
		{
			if (response.Error != null)
			{
				throw new SshException(SendRequestFailedMessage, response.Error);
			}
		}

		private static void CheckResponseType(byte messageType)
		{
			// Accepts the three success-type replies; the error for an unknown type names
			// SSH_AGENT_SUCCESS as expected, even when the caller wanted another type.
			switch (messageType)
			{
				case SshAgentConstants.SSH_AGENT_SUCCESS or SshAgentConstants.SSH2_AGENT_IDENTITIES_ANSWER or SshAgentConstants.SSH2_AGENT_SIGN_RESPONSE:
					break;
				case SshAgentConstants.SSH_AGENT_FAILURE:
					throw new SshException(AgentFailureMessage);
				default:
					throw new SshException(StringUtil.Format(UnexpectedResponseTypeMessage, SshAgentConstants.SSH_AGENT_SUCCESS, messageType));
			}
		}

		/// <summary>
		/// The length written counts the type byte but not the 4-byte prefix itself, which is why
		/// callers rent length + 4.
		/// </summary>
		private static void WriteHeader(PacketStream writer, int length, byte messageType)
		{
			writer.hihor(length);
			writer.zzlll(messageType);
		}

		/// <summary>
		/// The communicator starts as a default value, so a value type such as PageantCommunicator
		/// is needed. Because it is a local generic variable, the state that gfbyy sets stays
		/// visible to yvjfz and bnwuh. Failures are returned in Error, and the communicator is
		/// disposed on every path.
		/// </summary>
		internal static AgentResponse Exchange<TCommunicator>(ArraySlice<byte> request, SshAuthenticationAgentType agentType, int timeout) where TCommunicator : AgentMessage
		{
			var communicator = default(TCommunicator);
			ArraySlice<byte> buffer = ArraySlice<byte>.Empty;

			try
			{
				communicator.gfbyy(agentType, timeout);
				communicator.yvjfz(request);
				buffer = ArrayUtil.AsMemory<byte>(SharedArrayPool<byte>.Shared.ammrv(InitialResponseBufferSize));
				// At first only the 4-byte length prefix is requested; remaining shrinks by each
				// read until it is empty.
				ArraySlice<byte> remaining = buffer.Slice(0, SshAgentConstants.LengthPrefixSize);
				bool readingLength = true;
				uint messageLength = 0u;
				int bytesRead;
				do {
					bytesRead = communicator.bnwuh(remaining);
					// Zero bytes while the prefix is still incomplete means the agent wrote no
					// usable reply.
					if (bytesRead == 0 & readingLength)
					{
						throw new SshException(EmptyResponseMessage);
					}
					if (bytesRead == 0)
					{
						throw new System.IO.EndOfStreamException();
					}
					remaining = remaining.Skip(bytesRead);
					if (remaining.IsEmpty && readingLength)
					{
						messageLength = ByteUtil.gbwcb(buffer.Array, 0);
						// Lengths above 65540 are refused before any allocation; for example, a
						// prefix of 70000 throws.
						if (messageLength > SshAgentConstants.MaxMessageSize)
						{
							throw new SshException(StringUtil.Format(MessageSizeExceededMessage, messageLength, SshAgentConstants.MaxMessageSize));
						}
						int size = (int)messageLength;
						// A 100-byte reply fits with its prefix in the initial 8192-byte buffer. A
						// 10000-byte reply needs a larger pooled buffer, into which the prefix is
						// copied before the initial buffer goes back to the pool.
						if (messageLength + 4 > InitialResponseBufferSize)
						{
							ArraySlice<byte> larger = ArrayUtil.AsMemory<byte>(SharedArrayPool<byte>.Shared.ammrv(size + 4), 0, size + 4);
							ArraySlice<byte> header = buffer.Slice(0, SshAgentConstants.LengthPrefixSize);
							header.CopyTo(larger);
							ReleaseBuffer(buffer);
							buffer = larger;
						}
						// The second phase reads the body right after the prefix, and the loop
						// ends once it is filled.
						remaining = buffer.Slice(SshAgentConstants.LengthPrefixSize, (int)messageLength);
						readingLength = false;
					}
				}
				while (!remaining.IsEmpty);
				
				// The reader covers only the body, so parsing starts at the message type byte.
				BigEndianDataReader reader = lcclm.cdvvz.eavur(buffer.Slice(SshAgentConstants.LengthPrefixSize, (int)messageLength));

				return new AgentResponse { Length = messageLength, Buffer = buffer, Reader = reader };
			}
			catch (Exception ex)
			{
				// On failure the partly filled buffer goes back to the pool here, since the caller
				// receives no buffer to release.
				ReleaseBuffer(buffer);
				return new AgentResponse { Error = ex };
			}
			finally
			{
				communicator.Dispose();
			}
		}

		/// <summary>
		/// Result of Exchange: either Error is set, or Buffer holds the pooled reply that the
		/// caller must release and Reader reads its body of Length bytes.
		/// </summary>
		internal struct AgentResponse
		{
			public uint Length;
			public ArraySlice<byte> Buffer;
			public BigEndianDataReader Reader;
			public Exception Error;
		}
	}

	/// <summary>
	/// A key listed by the agent: its public key data is parsed locally, while signing is sent back
	/// to the agent through the client that listed it.
	/// </summary>
	internal sealed class SshAgentKey : qijcb
	{
		private readonly SshAgentProtocolClient _client;
		private readonly SshPublicKey _publicKey;

		private string _comment;

		public SshAgentKey(byte[] publicKey, string comment, SshAgentProtocolClient sshAgentProtocolClient)
		{
			if (sshAgentProtocolClient == null)
			{
				throw new ArgumentNullException(nameof(sshAgentProtocolClient));
			}

			// A null comment is stored as an empty string.
			weoko = comment ?? string.Empty;
			_client = sshAgentProtocolClient;
			_publicKey = new SshPublicKey(publicKey);
		}

		public string weoko
		{
			get { return _comment; }
			private set { _comment = value; }
		}

		public SshHostKeyAlgorithm ljxne
		{
			get { return _publicKey.KeyAlgorithm; }
		}

		public string KeyAlgorithmId
		{
			get { return _publicKey.KeyAlgorithmId; }
		}

		public int eggon
		{
			get { return _publicKey.KeySize; }
		}

		public Rebex.Security.Certificates.Certificate iarhl
		{
			// No certificate is returned for any agent key.
			get { return null; }
		}

		public SshFingerprint rgdeq
		{
			get { return _publicKey.Fingerprint; }
		}

		public byte[] kqagi(byte[] data, string algorithm, bool transform)
		{
			if (data == null)
			{
				throw new ArgumentNullException(nameof(data));
			}

			// The algorithm name picks the signature flags sent with the request; for example,
			// rsa-sha2-512 selects reiqy.wkegk.
			reiqy flags = GetSignatureFlags(algorithm);

			byte[] signature = _client.Sign(this, data, flags).ToArray();
			return transform ? ByteUtil.jevlu(signature) : signature;
		}

		public byte[] ppkfq()
		{
			return _publicKey.GetPublicKey();
		}

		public byte[] gdwzy(string algorithm)
		{
			return _publicKey.epvbx(algorithm);
		}

		public bool plcvv
		{
			get { return true; }
		}

		/// <summary>
		/// Names not listed here fall back to reiqy.yxiyb, the same value Sign uses by default; the
		/// two SHA-256 RSA names share one value.
		/// </summary>
		private static reiqy GetSignatureFlags(string algorithm)
		{
			switch (algorithm)
			{
				case "ssh-rsa":
				case "ssh-dss":
					return reiqy.ijmju;
				case "ssh-rsa-sha256@ssh.com":
				case "rsa-sha2-256":
					return reiqy.bxlho;
				case "rsa-sha2-512":
					return reiqy.wkegk;
				default:
					return reiqy.yxiyb;
			}
		}
	}
}
