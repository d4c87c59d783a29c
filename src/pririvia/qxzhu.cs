/*
 * Runs one SSH key exchange for a session. cxhan builds the local KEXINIT from settings, and rmcal
 * is called once with both KEXINITs: it maps them to client and server, negotiates each algorithm,
 * builds the SshCipher and starts the key-exchange object. hqepv then receives each incoming
 * packet, feeds key-exchange messages to that object and, when it finishes, derives keys in
 * ActivateKeysAsync and installs the write encoder at once; the read encoder waits until NEWKEYS
 * arrives. The shared state task (vdwzf) is faulted by any failure and canceled by diqxv or
 * disposal, and imgfp is called on it once the write encoder is installed.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Rebex;
using Rebex.Net;
using Rebex.Security.Cryptography;
using Rebex.Net.Protocol;

namespace pririvia
{
	internal class qxzhu : ytzxs
	{
		/// <summary>
		/// Values for the two Interlocked counters below: Increment returns Active (1) only for the
		/// first caller, so a later call sees 2 or more.
		/// </summary>
		private const int Idle = 0;

		private const int Active = 1;

		private readonly dtxsw settings;

		private readonly gnbbi session;

		private readonly piwub role;

		/// <summary>
		/// Exposed as vdwzf so callers can await the outcome of this exchange.
		/// </summary>
		private readonly TaskSource<VoidResult> state;

		private readonly string host;

		/// <summary>
		/// Versions and encoded KEXINIT payloads are kept in client/server order, not local/remote
		/// order, because gpqzp takes them in that order.
		/// </summary>
		private byte[] clientVersion;

		private byte[] serverVersion;

		private byte[] serverInitPayload;

		private byte[] clientInitPayload;

		private SshCipher cipher;

		private zvfnd encryptionClientToServer;

		private zvfnd encryptionServerToClient;

		private hqnmd macClientToServer;

		private hqnmd macServerToClient;

		private string compressionClientToServer;

		private string compressionServerToClient;

		private bool sendExtensionInfo;

		/// <summary>
		/// Set by the constructor, and overwritten in rmcal only when session.gcjpl is null.
		/// </summary>
		private bool strictKeyExchange;

		private dpwzn keyExchange;

		private HashingAlgorithm hashAlgorithm;

		/// <summary>
		/// Set last in ActivateKeysAsync. Before it, hqepv accepts only key-exchange messages;
		/// after it, it accepts only NEWKEYS.
		/// </summary>
		private bool keysReady;

		/// <summary>
		/// True when the peer sent a guessed first packet that was built for the wrong algorithms;
		/// hqepv then drops exactly one packet.
		/// </summary>
		private bool ignoreGuessedPacket;

		/// <summary>
		/// The read encoder is not installed until the peer's NEWKEYS arrives, so this delegate
		/// holds the work until then.
		/// </summary>
		private Action activateReadState;

		private byte[] exchangeHash;

		private int negotiationStarted;

		private int disposed;

		public Task vdwzf
		{
			get
			{
				return this.state.Task;
			}
		}

		public byte[] iaikj
		{
			get
			{
				return this.exchangeHash;
			}
		}

		public bool owktd
		{
			get
			{
				return this.strictKeyExchange;
			}
		}

		public qxzhu(dtxsw settings, gnbbi session, piwub role, string host, bool strictKeyExchange)
		{
			this.settings = settings;
			this.session = session;
			this.role = role;
			this.host = host;
			this.strictKeyExchange = strictKeyExchange;
			this.state = new TaskSource<VoidResult>();
			this.negotiationStarted = Idle;
			this.disposed = Idle;
		}

		/// <summary>
		/// Reads the five algorithm lists in a fixed order, with host passed to three of the calls.
		/// Each call has its own catch so that a settings failure faults the state task before the
		/// exception reaches the caller.
		/// </summary>
		public MSG_KEXINIT cxhan()
		{
			string[] keyExchangeAlgorithms;
			try
			{
				keyExchangeAlgorithms = this.settings.fwskr(this.host);
			}
			catch (Exception ex)
			{
				this.state.TrySetException(ex);
				throw;
			}

			string[] hostKeyAlgorithms;
			try
			{
				hostKeyAlgorithms = this.settings.wnfvj();
			}
			catch (Exception ex)
			{
				this.state.TrySetException(ex);
				throw;
			}

			string[] encryptionAlgorithms;
			try
			{
				encryptionAlgorithms = this.settings.ahsho(this.host);
			}
			catch (Exception ex)
			{
				this.state.TrySetException(ex);
				throw;
			}

			string[] macAlgorithms;
			try
			{
				macAlgorithms = this.settings.wbrbq(this.host);
			}
			catch (Exception ex)
			{
				this.state.TrySetException(ex);
				throw;
			}

			string[] compressionAlgorithms;
			try
			{
				compressionAlgorithms = this.settings.effpt();
			}
			catch (Exception ex)
			{
				this.state.TrySetException(ex);
				throw;
			}

			return new MSG_KEXINIT(keyExchangeAlgorithms, hostKeyAlgorithms, encryptionAlgorithms, macAlgorithms, compressionAlgorithms);
		}

		public async Task<SshCipher> rmcal(byte[] localVersion, byte[] remoteVersion, MSG_KEXINIT localInit, MSG_KEXINIT remoteInit)
		{
			// The counter is never decremented, so a second call throws even after the first call
			// has failed.
			if (Interlocked.Increment(ref this.negotiationStarted) != Active)
			{
				throw new InvalidOperationException("Negotiation already started.");
			}

			try
			{
				MSG_KEXINIT clientInit;
				MSG_KEXINIT serverInit;
				// When role is skjwq the local side is the server. Every Negotiate call below is
				// made on serverInit with clientInit as its argument, so the result does not
				// depend on role.
				if (this.role == piwub.skjwq)
				{
					this.clientVersion = remoteVersion;
					this.serverVersion = localVersion;
					clientInit = remoteInit;
					serverInit = localInit;
				}
				else
				{
					this.clientVersion = localVersion;
					this.serverVersion = remoteVersion;
					clientInit = localInit;
					serverInit = remoteInit;
				}

				// One writer encodes both messages: the server bytes are taken with dexif, then
				// hyptn is called before the client message is written.
				PacketBuffer writer = new PacketBuffer();
				writer.lxcdh(serverInit);
				this.serverInitPayload = writer.dexif();
				writer.hyptn();
				writer.lxcdh(clientInit);
				this.clientInitPayload = writer.dexif();
				writer.hyptn();

				// gcjpl is also used as the session id in ActivateKeysAsync. Extension info and
				// strict kex are decided only while it is null, so a later exchange keeps the
				// earlier strict-kex value.
				if (this.session.gcjpl == null)
				{
					this.sendExtensionInfo = serverInit.SupportsExtInfo(clientInit);
					this.strictKeyExchange = serverInit.SupportsStrictKex(clientInit);
					if (this.strictKeyExchange)
					{
						this.session.rdyte(LogLevel.Debug, "Using strict key exchange.");
					}
				}

				string keyExchangeAlgorithm = serverInit.NegotiateKexAlgorithm(clientInit);
				string hostKeyAlgorithm = serverInit.NegotiateHostKeyAlgorithm(clientInit);
				// If either name failed to negotiate, keyExchange stays null and the checks below
				// report the failure.
				if (hostKeyAlgorithm != null && keyExchangeAlgorithm != null)
				{
					this.keyExchange = this.session.toyln(keyExchangeAlgorithm, hostKeyAlgorithm);
				}

				string encryptionClientToServerName = serverInit.NegotiateEncryptionClientToServer(clientInit);
				string encryptionServerToClientName = serverInit.NegotiateEncryptionServerToClient(clientInit);
				string macClientToServerName = serverInit.NegotiateMacClientToServer(clientInit);
				string macServerToClientName = serverInit.NegotiateMacServerToClient(clientInit);
				// The second argument is true for the direction this side sends: client-to-server
				// for a client, server-to-client for a server.
				this.encryptionClientToServer = this.settings.fkrvb(encryptionClientToServerName, this.role != piwub.skjwq);
				this.encryptionServerToClient = this.settings.fkrvb(encryptionServerToClientName, this.role == piwub.skjwq);
				// No MAC is looked up when the cipher's ylxfy is true. The MAC stays null, and
				// ActivateKeysAsync skips its key.
				this.macClientToServer = ((this.encryptionClientToServer == null || !this.encryptionClientToServer.ylxfy) ? this.settings.xfweg(macClientToServerName) : null);
				this.macServerToClient = ((this.encryptionServerToClient == null || !this.encryptionServerToClient.ylxfy) ? this.settings.xfweg(macServerToClientName) : null);
				this.compressionClientToServer = serverInit.NegotiateCompressionClientToServer(clientInit);
				this.compressionServerToClient = serverInit.NegotiateCompressionServerToClient(clientInit);

				// Only the first failure is reported, checked in order: host key, key exchange,
				// both encryption directions, both MAC directions, then both compression
				// directions. A server passes no supported list, so its detail is null.
				bool isServer = this.role == piwub.skjwq;
				MSG_KEXINIT peerInit = isServer ? clientInit : serverInit;
				string detail;
				string algorithmKind;
				if (hostKeyAlgorithm == null)
				{
					string[] supported = isServer ? null : SshParameters.GetSupportedHostKeyAlgorithms();
					algorithmKind = "host key";
					detail = this.ReportPeerAlgorithms(algorithmKind, peerInit.HostKeyAlgorithms, supported);
				}
				else if (keyExchangeAlgorithm == null || this.keyExchange == null)
				{
					string[] supported = isServer ? null : SshParameters.GetSupportedKeyExchangeAlgorithms();
					algorithmKind = "key exchange";
					detail = this.ReportPeerAlgorithms(algorithmKind, peerInit.KexAlgorithms, supported);
				}
				else if (this.encryptionClientToServer == null)
				{
					string[] supported = isServer ? null : SshParameters.GetSupportedEncryptionAlgorithms();
					algorithmKind = isServer ? "client-to-server encryption" : "encryption";
					detail = this.ReportPeerAlgorithms(algorithmKind, peerInit.EncryptionAlgorithmsClientToServer, supported);
				}
				else if (this.encryptionServerToClient == null)
				{
					string[] supported = isServer ? null : SshParameters.GetSupportedEncryptionAlgorithms();
					algorithmKind = isServer ? "server-to-client encryption" : "encryption";
					detail = this.ReportPeerAlgorithms(algorithmKind, peerInit.EncryptionAlgorithmsServerToClient, supported);
				}
				else if (this.macClientToServer == null && !this.encryptionClientToServer.ylxfy)
				{
					string[] supported = isServer ? null : SshParameters.GetSupportedMacAlgorithms();
					algorithmKind = isServer ? "client-to-server MAC" : "MAC";
					detail = this.ReportPeerAlgorithms(algorithmKind, peerInit.MacAlgorithmsClientToServer, supported);
				}
				else if (this.macServerToClient == null && !this.encryptionServerToClient.ylxfy)
				{
					string[] supported = isServer ? null : SshParameters.GetSupportedMacAlgorithms();
					algorithmKind = isServer ? "server-to-client MAC" : "MAC";
					detail = this.ReportPeerAlgorithms(algorithmKind, peerInit.MacAlgorithmsServerToClient, supported);
				}
				else if (this.compressionClientToServer == null)
				{
					string[] supported = isServer ? null : SshParameters.ykrjj();
					algorithmKind = isServer ? "client-to-server compression" : "compression";
					detail = this.ReportPeerAlgorithms(algorithmKind, peerInit.CompressionAlgorithmsClientToServer, supported);
				}
				else if (this.compressionServerToClient == null)
				{
					string[] supported = isServer ? null : SshParameters.ykrjj();
					algorithmKind = isServer ? "server-to-client compression" : "compression";
					detail = this.ReportPeerAlgorithms(algorithmKind, peerInit.CompressionAlgorithmsServerToClient, supported);
				}
				else
				{
					algorithmKind = null;
					detail = null;
				}

				if (algorithmKind != null)
				{
					// If a detail exists, it is stored in vdeyh behind a "{0} " prefix.
					string message = isServer ? "No common {0} algorithms." : "The client and the server have no common {0} algorithm.";
					message = StringUtil.Format(message, algorithmKind);
					SshException error = this.session.qabkm(SshProblem.andnk, message, true);
					if (detail != null)
					{
						error.vdeyh = "{0} " + detail;
					}
					throw error;
				}

				// Example: if the client prefers kex A and the server prefers B, any packet the
				// remote side guessed in advance (FirstKexPacketFollows) is dropped. Only
				// remoteInit's flag matters, because only the remote side's guess arrives here.
				bool guessMismatch = serverInit.PreferredKexAlgorithm != clientInit.PreferredKexAlgorithm || serverInit.PreferredHostKeyAlgorithm != clientInit.PreferredHostKeyAlgorithm;
				this.ignoreGuessedPacket = remoteInit.FirstKexPacketFollows && guessMismatch;
				// A null hash algorithm for the negotiated kex name aborts the exchange before
				// anything is sent.
				this.hashAlgorithm = this.settings.fodas(keyExchangeAlgorithm);
				if (this.hashAlgorithm == null)
				{
					throw new SshException(false, SshProblem.andnk, "Wrong key exchange algorithms.");
				}

				HashingAlgorithmId hashId;
				int keySizeInBits;
				int ivSizeInBits;
				string transform;
				SshKeyExchangeAlgorithm sshKeyExchangeAlgorithm = SshCipher.arybr(keyExchangeAlgorithm, out hashId, out keySizeInBits, out ivSizeInBits, out transform);
				SshHostKeyAlgorithm sshHostKeyAlgorithm = SshCipher.oemkt(hostKeyAlgorithm);
				// Compression is enabled for a direction only when its negotiated name is anything
				// other than "none". This cipher is returned to the caller after gpqzp completes.
				this.cipher = new SshCipher(this.macServerToClient, this.macClientToServer, this.encryptionServerToClient, this.encryptionClientToServer, sshKeyExchangeAlgorithm, keyExchangeAlgorithm, sshHostKeyAlgorithm, hostKeyAlgorithm, this.compressionServerToClient != "none", this.compressionClientToServer != "none", this.strictKeyExchange);
				this.session.pymrt(LogLevel.Debug, "Performing key exchange using {0} with {1}.", new object[]
				{
					keyExchangeAlgorithm,
					hostKeyAlgorithm
				});

				// gpqzp receives the data that goes into the exchange hash, always client first.
				await this.keyExchange.gpqzp(this.hashAlgorithm, this.clientVersion, this.serverVersion, this.clientInitPayload, this.serverInitPayload).ConfigureAwait(false);
				return this.cipher;
			}
			catch (Exception ex)
			{
				// Every failure in negotiation faults the state task, and the original exception
				// is rethrown.
				this.state.TrySetException(ex);
				throw;
			}
		}

		private string ReportPeerAlgorithms(string algorithmKind, string[] peerAlgorithms, string[] supportedAlgorithms)
		{
			// Names the remote side: "Client" when the local side plays the server.
			string peer = (this.role != piwub.skjwq) ? "Server" : "Client";
			this.session.fombk(LogLevel.Debug, "{0} supports {1} algorithms: {2}", new object[]
			{
				peer,
				algorithmKind,
				string.Join(",", peerAlgorithms)
			});
			string result;
			// With no supported list, as for a server, there is no detail to report and null is
			// returned.
			if (supportedAlgorithms != null)
			{
				result = tlqiw.kuewm(peerAlgorithms, supportedAlgorithms, this.role);
			}
			else
			{
				result = null;
			}
			return result;
		}

		private async Task ActivateKeysAsync()
		{
			// On the first exchange, gcjpl is null and this exchange hash also serves as the
			// session id.
			this.exchangeHash = this.keyExchange.tdosf;
			byte[] sessionId = this.session.gcjpl;
			if (sessionId == null)
			{
				sessionId = this.exchangeHash;
			}

			// The letters follow SSH key derivation: A/B initial IVs, C/D encryption keys, E/F
			// integrity keys, with client-to-server first in each pair.
			KeyDeriver keyDerivation = new KeyDeriver(new HashingSecretHasher(this.hashAlgorithm.Algorithm, this.keyExchange.rfgyb), this.exchangeHash, sessionId);
			this.encryptionClientToServer.vrypt(keyDerivation.DeriveKey('A', this.encryptionClientToServer.gvblp));
			this.encryptionServerToClient.vrypt(keyDerivation.DeriveKey('B', this.encryptionServerToClient.gvblp));
			this.encryptionClientToServer.ytrgs(keyDerivation.DeriveKey('C', this.encryptionClientToServer.wmlfh));
			this.encryptionServerToClient.ytrgs(keyDerivation.DeriveKey('D', this.encryptionServerToClient.wmlfh));
			// Matches rmcal: a MAC key is derived only where a MAC was chosen, that is, where
			// ylxfy is false.
			if (!this.encryptionClientToServer.ylxfy)
			{
				this.macClientToServer.hxvod = keyDerivation.DeriveKey('E', this.macClientToServer.djezv);
			}
			if (!this.encryptionServerToClient.ylxfy)
			{
				this.macServerToClient.hxvod = keyDerivation.DeriveKey('F', this.macServerToClient.djezv);
			}

			string writeCompression;
			string readCompression;
			zvfnd writeEncryption;
			zvfnd readEncryption;
			hqnmd writeMac;
			hqnmd readMac;
			// Maps client/server directions to write/read for this role. A server writes
			// server-to-client.
			if (this.role == piwub.skjwq)
			{
				writeCompression = this.compressionServerToClient;
				readCompression = this.compressionClientToServer;
				writeEncryption = this.encryptionServerToClient;
				readEncryption = this.encryptionClientToServer;
				writeMac = this.macServerToClient;
				readMac = this.macClientToServer;
			}
			else
			{
				writeCompression = this.compressionClientToServer;
				readCompression = this.compressionServerToClient;
				writeEncryption = this.encryptionClientToServer;
				readEncryption = this.encryptionServerToClient;
				writeMac = this.macClientToServer;
				readMac = this.macServerToClient;
			}

			PacketEncoder writeState = null;
			// The write encoder is built and installed inside session.jzbok. Under strict kex its
			// sequence number is reset, and imgfp is called on the state task after tbhgt.
			await this.session.jzbok(new Action(() =>
			{
				int? compressionLevel;
				if (writeCompression != "none")
				{
					// ibinu is consulted only for a compression name other than "none"; otherwise
					// the level passed to vuvsu is null.
					compressionLevel = this.settings.ibinu(writeCompression);
				}
				else
				{
					compressionLevel = null;
				}
				writeState = writeEncryption.vuvsu(this.session.mxewn, writeMac, compressionLevel);
				writeState.UsePooledBuffers = true;
				if (this.strictKeyExchange)
				{
					writeState.ResetSequenceNumber();
				}
				writeState.EnableCompression();
				this.session.tbhgt(writeState);
				this.state.imgfp(VoidResult.tayck);
			})).ConfigureAwait(false);

			// Only a server sends EXT_INFO, and only when it was negotiated. It is sent after the
			// write encoder is installed, so it goes out under the new keys.
			if (this.sendExtensionInfo && this.role == piwub.skjwq)
			{
				string[] extensions = this.settings.xmfhm();
				MSG_EXT_INFO extensionInfo = new MSG_EXT_INFO();
				extensionInfo.SetServerSignatureAlgorithms(extensions);
				await this.session.fcsrj(extensionInfo).ConfigureAwait(false);
			}

			// This guards the case where the jzbok callback did not run and so never assigned
			// writeState.
			if (writeState == null)
			{
				throw new SshException(false, SshProblem.andnk, "Missing write state.");
			}
			writeState.EnableIgnorePackets();
			this.session.yveee(LogLevel.Debug, "Cipher info: {0}", this.cipher);
			// Built with the read-side arguments captured now, but run only by hqepv when NEWKEYS
			// arrives. Strict kex resets the read sequence number too.
			this.activateReadState = new Action(() =>
			{
				PacketEncoder readState = readEncryption.ilgxs(this.session.amyox, readMac, readCompression != "none");
				readState.UsePooledBuffers = true;
				if (this.strictKeyExchange)
				{
					readState.ResetSequenceNumber();
				}
				readState.EnableCompression();
				this.session.mnzsb(readState);
			});
			// Set only after activateReadState is assigned, so hqepv never invokes a null delegate
			// on NEWKEYS.
			this.keysReady = true;
		}

		internal async Task hqepv(PacketType messageType, PacketStream packet)
		{
			try
			{
				// A NEWKEYS that arrives before keysReady falls through to the unexpected-packet
				// error below.
				if (messageType == PacketType.NewKeys)
				{
					if (this.keysReady)
					{
						new MSG_NEWKEYS((PacketBuffer)packet);
						this.activateReadState();
						this.activateReadState = null;
						return;
					}
				}
				else if (!this.keysReady && (int)messageType >= 30 && (int)messageType <= 49)
				{
					if (this.ignoreGuessedPacket)
					{
						this.ignoreGuessedPacket = false;
						return;
					}
					bool inProgress = await this.keyExchange.ahvnf(messageType, packet).ConfigureAwait(false);
					if (!inProgress)
					{
						await this.ActivateKeysAsync().ConfigureAwait(false);
					}
					return;
				}
			}
			catch (SshException ex)
			{
				// The state task receives the original exception, while the caller gets a wrapped
				// copy.
				SshException wrapped = new SshException(ex);
				this.state.TrySetException(ex);
				throw wrapped;
			}
			catch (Exception ex)
			{
				this.session.fombk(LogLevel.Error, "Key exchange failed: {0}", new object[]
				{
					ex
				});
				// Other failures are logged and wrapped in an SshException with andnk, and cjdgr
				// is called on it before it is thrown.
				SshException failure = new SshException(true, SshProblem.andnk, "Key exchange failed.", ex);
				failure.cjdgr();
				this.state.TrySetException(ex);
				throw failure;
			}

			// Reached for NEWKEYS before keysReady, and for any other type, such as 30 after the
			// keys are ready.
			SshException unexpected = this.session.qabkm(SshProblem.PacketParseError, "Unexpected packet received.", true);
			this.state.TrySetException(unexpected);
			throw unexpected;
		}

		internal void diqxv()
		{
			// Cancels only if the state task has not already finished.
			this.state.TrySetCanceled();
		}

		public async Task DisposeAsync()
		{
			// Only the first call disposes; later calls do nothing.
			if (Interlocked.Increment(ref this.disposed) == Active)
			{
				await this.vedqs().ConfigureAwait(false);
				GC.SuppressFinalize(this);
			}
		}

		protected virtual async Task vedqs()
		{
			try
			{
				// keyExchange is null if rmcal never ran or failed before toyln was called.
				if (this.keyExchange != null)
				{
					await this.keyExchange.DisposeAsync().ConfigureAwait(false);
				}
			}
			finally
			{
				// Runs even if the key-exchange disposal throws, so waiters on vdwzf are always
				// released.
				this.state.TrySetCanceled();
			}
		}

		/// <summary>
		/// Calls to jbkvz are compiled only in DEBUG builds. It throws once DisposeAsync has been
		/// entered.
		/// </summary>
		[Conditional("DEBUG")]
		protected void jbkvz()
		{
			if (this.disposed >= Active)
			{
				throw new ObjectDisposedException("Negotiation");
			}
		}
	}
}
