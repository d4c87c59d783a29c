/*
 * Runs the server side of SSH user authentication for one session, handling the password,
 * keyboard-interactive, gssapi-with-mic, publickey and none methods. dvqhw sends each incoming
 * packet to a handler by its type. A handler returns true while authentication is still going on,
 * and false once it has set authenticatedUser and sent ipguo. HandleRequestAsync resets the
 * per-user state whenever the user or service changes, sends the banner once, and checks the
 * requested method against remainingMethods. A password or publickey success can start a
 * keyboard-interactive code step: the pending fields carry the first result into a
 * DefaultKeyboardInteractiveHandler. gmxdl is usable only after a user is set.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Rebex;
using Rebex.Net;
using Rebex.Security.Authentication;
using Rebex.Security.Cryptography;
using Rebex.Net.Protocol;


namespace pririvia
{
	internal class urkxc : hpphe
	{
		/// <summary>
		/// Removes carriage returns and trims the text, and stores null when the result is empty.
		/// Otherwise it appends one newline, so "Hi\r\n" becomes "Hi" and then "Hi\n". The banner
		/// is sent only if this runs before the first request is handled, because bannerSent is set
		/// at that point.
		/// </summary>
		public void wondc(string text)
		{
			if (text != null)
			{
				text = text.Replace("\r", "").Trim();
			}
			if (string.IsNullOrEmpty(text))
			{
				this.banner = null;
				return;
			}
			this.banner = text + "\n";
		}

		/// <summary>
		/// Throws until one of the methods has set authenticatedUser. After that it asks the
		/// session for a service under the service name and user kept from the last request.
		/// </summary>
		public override PooledService gmxdl()
		{
			if (this.authenticatedUser == null)
			{
				throw new SshException(true, SshProblem.bfkcq, "Not authenticated yet.");
			}
			return this.session.olcie(this.serviceName, this.authenticatedUser);
		}

		public override string ttsyx
		{
			get
			{
				return this.userName;
			}
		}

		public urkxc(dqubd session, donll authenticationFactory)
		{
			this.session = session;
			this.authenticationFactory = authenticationFactory;
			// A zero or negative session value is replaced by 32767, so the attempt budget is
			// never empty at the start.
			this.remainingAttempts = session.qytkq;
			if (this.remainingAttempts <= 0)
			{
				this.remainingAttempts = 32767;
			}
		}

		/// <summary>
		/// UserAuthInfoResponse packets go to the keyboard-interactive handler if one is active,
		/// and otherwise to GSS-API. GSS-API error tokens are ignored, and any other packet is
		/// logged and throws.
		/// </summary>
		public override async Task<bool> dvqhw(PacketType messageType, PacketStream payload)
		{
			switch (messageType)
			{
			case PacketType.UserAuthRequest:
				return await TaskExtensions.ConfigureAwait<bool>(this.HandleRequestAsync(new uirvc(payload)), false);
			case PacketType.UserAuthInfoResponse:
				if (this.keyboardInteractiveHandler != null)
				{
					return await TaskExtensions.ConfigureAwait<bool>(this.HandleInfoResponseAsync(new zesqm(payload)), false);
				}
				if (this.gssapiAuthentication != null)
				{
					return await TaskExtensions.ConfigureAwait<bool>(this.HandleGssapiTokenAsync(new lsujn(payload)), false);
				}
				// Neither handler is active, so the packet counts as unexpected.
				break;
			case PacketType.UserAuthGssapiMic:
				return await TaskExtensions.ConfigureAwait<bool>(this.HandleGssapiMicAsync(new txrfk(payload)), false);
			case PacketType.UserAuthGssapiErrorToken:
				return true;
			}
			this.session.sglbh(LogLevel.Error, "Unexpected packet {0}", PacketTypeExtensions.GetProtocolName(messageType));
			throw new SshException(true, SshProblem.PacketParseError, "Unexpected packet.").cjdgr();
		}

		private async Task<bool> HandleRequestAsync(uirvc request)
		{
			EndPoint remoteEndPoint = this.session.hbsfb;
			// A change of user or service restarts everything, including on the first request,
			// when both stored names are null. It builds a new userAuthentication, drops the
			// keyboard handler and the GSS-API context, clears the pending second factor and
			// reloads the method list.
			if (this.userName != request.wfhhy || this.serviceName != request.pages)
			{
				this.userAuthentication = this.authenticationFactory.labiu(this.session, remoteEndPoint, request.pages, request.wfhhy);
				if (this.userAuthentication == null)
				{
					throw new SshException(true, SshProblem.bfkcq, "Authentication is not possible.");
				}
				this.userName = request.wfhhy;
				this.serviceName = request.pages;
				if (this.keyboardInteractiveHandler != null)
				{
					this.keyboardInteractiveHandler.pidhu();
					this.keyboardInteractiveHandler = null;
				}
				if (this.gssapiAuthentication != null)
				{
					this.gssapiAuthentication.Dispose();
					this.gssapiAuthentication = null;
				}
				this.secondFactorPending = false;
				this.pendingCodeVerifier = null;
				this.pendingPromptOptions = null;
				this.pendingResult = null;
				await TaskExtensions.ConfigureAwait(this.userAuthentication.zuxmr(), false);
				if (!this.userAuthentication.jiwlu())
				{
					this.session.sglbh(LogLevel.Error, "Unsupported service '{0}'.", this.serviceName);
					// An unsupported service ends the exchange with an exception instead of a
					// failure reply.
					throw new SshException(true, SshProblem.wopwx, "Unsupported service.").cjdgr();
				}
				this.session.fuxnm(LogLevel.Debug, "Starting authentication as '{0}' for '{1}'.", this.userName, this.serviceName);
				// The methods are copied into a new list, so removing a finished method changes
				// only this copy.
				this.remainingMethods = new List<string>(this.userAuthentication.pqmip());
			}
			// The banner goes out at most once for each instance, before the first reply, even if
			// the user changes later.
			if (!this.bannerSent)
			{
				if (this.banner != null)
				{
					await TaskExtensions.ConfigureAwait(this.session.fcsrj(new cqtou(this.banner)), false);
				}
				this.bannerSent = true;
			}
			// A method not in remainingMethods, or any method other than keyboard-interactive
			// while a second factor is pending, becomes "". That value reaches the default case,
			// which replies with a failure without using up an attempt. A null method uses up an
			// attempt.
			string method = request.ljdtn;
			if (method != null)
			{
				if (!this.remainingMethods.Contains(method))
				{
					method = "";
				}
				else if (this.secondFactorPending && method != "keyboard-interactive")
				{
					method = "";
				}
			}
			switch (method)
			{
			case "password":
			{
				string password = request.xhone;
				// When the request carries a new password, vojmp must accept the change first. The
				// new password is then the one checked by jkuan.
				if (request.dcqnj != null)
				{
					string newPassword = request.dcqnj;
					if (!await TaskExtensions.ConfigureAwait<bool>(this.userAuthentication.vojmp(password, newPassword), false))
					{
						await TaskExtensions.ConfigureAwait(this.FailAttemptAsync(), false);
						return true;
					}
					this.session.sglbh(LogLevel.Debug, "Password changed for '{0}'.", this.userName);
					password = newPassword;
				}
				ozetd result = await TaskExtensions.ConfigureAwait<ozetd>(this.userAuthentication.jkuan(password), false);
				if (result == null)
				{
					this.session.sglbh(LogLevel.Debug, "Invalid password for '{0}'.", this.userName);
					await TaskExtensions.ConfigureAwait(this.FailAttemptAsync(), false);
					return true;
				}
				// The method is removed before the partial check, so it is not listed again in
				// later failure replies.
				this.remainingMethods.Remove("password");
				// On a partial result the reply lists result.ldonl, and the session stays
				// unauthenticated. remainingMethods is left unchanged apart from the removal
				// above.
				if (result.vrkgp)
				{
					this.session.sglbh(LogLevel.Debug, "Partially authenticated '{0}'.", this.userName);
					await TaskExtensions.ConfigureAwait(this.session.fcsrj(new bjzjd(true, result.ldonl)), false);
					return true;
				}
				// If a code step starts, no user is set yet. The stored result is used only after
				// the code is verified.
				if (await TaskExtensions.ConfigureAwait<bool>(this.TryStartSecondFactorAsync(result), false))
				{
					return true;
				}
				this.authenticatedUser = result.yarlj;
				await TaskExtensions.ConfigureAwait(this.session.fcsrj(new ipguo()), false);
				return false;
			}
			case "keyboard-interactive":
				// A second keyboard-interactive request while a handler is active falls through
				// and uses up an attempt.
				if (this.keyboardInteractiveHandler != null)
				{
					break;
				}
				if (!this.secondFactorPending)
				{
					this.keyboardInteractiveHandler = (this.userAuthentication.ztpqd() ?? new urkxc.DefaultKeyboardInteractiveHandler(this.userAuthentication, this.serviceName, this.userName));
				}
				else
				{
					// The stored first-factor data is used once. The handler is seeded with it and
					// the pending fields are cleared, and if any of them is missing an attempt is
					// used up.
					if (this.pendingResult == null || this.pendingCodeVerifier == null || this.pendingPromptOptions == null)
					{
						break;
					}
					urkxc.DefaultKeyboardInteractiveHandler handler = new urkxc.DefaultKeyboardInteractiveHandler(this.userAuthentication, this.serviceName, this.userName);
					handler.SetPendingVerification(this.pendingResult, this.pendingCodeVerifier, this.pendingPromptOptions);
					this.keyboardInteractiveHandler = handler;
					this.pendingResult = null;
					this.pendingCodeVerifier = null;
					this.pendingPromptOptions = null;
				}
				await TaskExtensions.ConfigureAwait(this.SendInfoRequestAsync(), false);
				return true;
			case "gssapi-with-mic":
				// Only one GSS-API context is allowed at a time. uicvm picks the mechanism from
				// the client's offer, and when it returns null an attempt is used up.
				if (this.gssapiAuthentication != null)
				{
					break;
				}
				ObjectIdentifier mechanism;
				this.gssapiComplete = false;
				this.gssapiAuthentication = this.userAuthentication.uicvm(request.uqzde, out mechanism);
				if (this.gssapiAuthentication == null)
				{
					break;
				}
				await TaskExtensions.ConfigureAwait(this.session.fcsrj(new dujmz(mechanism)), false);
				return true;
			case "publickey":
			{
				SshHostKeyAlgorithm publicKeyAlgorithm = SshPublicKey.nmrhr(request.naykq);
				bool supported;
				// RSA, DSS and certificate keys are always accepted. The other algorithms depend
				// on AsymmetricKeyAlgorithm supporting the named curve or parameter set.
				switch (publicKeyAlgorithm)
				{
				case SshHostKeyAlgorithm.RSA:
				case SshHostKeyAlgorithm.DSS:
				case SshHostKeyAlgorithm.Certificate:
					supported = true;
					break;
				case SshHostKeyAlgorithm.ED25519:
					supported = AsymmetricKeyAlgorithm.IsSupported(AsymmetricKeyAlgorithmId.EdDsa, "1.3.101.112", 0);
					break;
				case SshHostKeyAlgorithm.ECDsaNistP256:
					supported = AsymmetricKeyAlgorithm.IsSupported(AsymmetricKeyAlgorithmId.ECDsa, "1.2.840.10045.3.1.7", 0);
					break;
				case SshHostKeyAlgorithm.ECDsaNistP384:
					supported = AsymmetricKeyAlgorithm.IsSupported(AsymmetricKeyAlgorithmId.ECDsa, "1.3.132.0.34", 0);
					break;
				case SshHostKeyAlgorithm.ECDsaNistP521:
					supported = AsymmetricKeyAlgorithm.IsSupported(AsymmetricKeyAlgorithmId.ECDsa, "1.3.132.0.35", 0);
					break;
				case SshHostKeyAlgorithm.ECDsaSecp256k1:
					supported = AsymmetricKeyAlgorithm.IsSupported(AsymmetricKeyAlgorithmId.ECDsa, "1.3.132.0.10", 0);
					break;
				case SshHostKeyAlgorithm.MLDsa44:
					supported = AsymmetricKeyAlgorithm.IsSupported(AsymmetricKeyAlgorithmId.MLDsa, "2.16.840.1.101.3.4.3.17", 0);
					break;
				case SshHostKeyAlgorithm.MLDsa65:
					supported = AsymmetricKeyAlgorithm.IsSupported(AsymmetricKeyAlgorithmId.MLDsa, "2.16.840.1.101.3.4.3.18", 0);
					break;
				case SshHostKeyAlgorithm.MLDsa87:
					supported = AsymmetricKeyAlgorithm.IsSupported(AsymmetricKeyAlgorithmId.MLDsa, "2.16.840.1.101.3.4.3.19", 0);
					break;
				default:
					supported = false;
					break;
				}
				if (!supported)
				{
					// An unsupported algorithm gets a failure reply without using up an attempt.
					await TaskExtensions.ConfigureAwait(this.SendFailureAsync(), false);
					return true;
				}
				byte[] keyBlob = request.wswba;
				SshPublicKey publicKey;
				// A certificate blob is parsed together with its algorithm name and must carry a
				// certificate. Any other blob must parse to the same algorithm as the one named in
				// the request, and a mismatch throws.
				if (publicKeyAlgorithm == SshHostKeyAlgorithm.Certificate)
				{
					publicKey = SshPublicKey.uhssk(keyBlob, request.naykq);
					if (((publicKey != null) ? publicKey.GetCertificate() : null) == null)
					{
						throw new SshException(true, SshProblem.PacketParseError, "Unexpected key algorithm.");
					}
				}
				else
				{
					publicKey = SshPublicKey.picgo(keyBlob);
					if (publicKey.KeyAlgorithm != publicKeyAlgorithm)
					{
						throw new SshException(true, SshProblem.PacketParseError, "Unexpected key algorithm.");
					}
				}
				byte[] signature = request.gbvlo;
				// Without a signature the request is only a query. lpddl decides whether the key
				// would be accepted, and the answer is either ygbgr echoing the name and blob or a
				// failure reply. Neither answer uses up an attempt.
				if (signature == null)
				{
					if (!await TaskExtensions.ConfigureAwait<bool>(this.userAuthentication.lpddl(publicKey, request.naykq), false))
					{
						await TaskExtensions.ConfigureAwait(this.SendFailureAsync(), false);
						return true;
					}
					await TaskExtensions.ConfigureAwait(this.session.fcsrj(new ygbgr(request.naykq, keyBlob)), false);
					return true;
				}
				// Rebuilds the data the client signed, in this order: gcjpl, the byte 50, user,
				// service, method name, a true flag, algorithm name and key blob. Any change to
				// the order or the content makes every signature check fail.
				PacketStream writer = new PacketStream();
				writer.aiftd(this.session.gcjpl);
				writer.zzlll(50);
				writer.mxvof(this.userName);
				writer.mxvof(this.serviceName);
				writer.mxvof(request.ljdtn);
				writer.quymd(true);
				writer.mxvof(request.naykq);
				writer.aiftd(keyBlob);
				byte[] signedData = writer.dexif();
				ozetd result = await TaskExtensions.ConfigureAwait<ozetd>(this.userAuthentication.fgzvz(publicKey, signedData, signature, request.naykq), false);
				if (result == null)
				{
					this.session.sglbh(LogLevel.Debug, "Unable to authenticate '{0}' using a private key.", this.userName);
					await TaskExtensions.ConfigureAwait(this.FailAttemptAsync(), false);
					return true;
				}
				this.remainingMethods.Remove("publickey");
				if (result.vrkgp)
				{
					this.session.sglbh(LogLevel.Debug, "Partially authenticated '{0}'.", this.userName);
					await TaskExtensions.ConfigureAwait(this.session.fcsrj(new bjzjd(true, result.ldonl)), false);
					return true;
				}
				if (await TaskExtensions.ConfigureAwait<bool>(this.TryStartSecondFactorAsync(result), false))
				{
					return true;
				}
				this.authenticatedUser = result.yarlj;
				await TaskExtensions.ConfigureAwait(this.session.fcsrj(new ipguo()), false);
				return false;
			}
			case "none":
				// wbeuy returns a user only when no credentials are needed. A null result gets a
				// failure reply without using up an attempt.
				this.authenticatedUser = this.userAuthentication.wbeuy();
				if (this.authenticatedUser == null)
				{
					await TaskExtensions.ConfigureAwait(this.SendFailureAsync(), false);
					return true;
				}
				await TaskExtensions.ConfigureAwait(this.session.fcsrj(new ipguo()), false);
				return false;
			case null:
				break;
			default:
				await TaskExtensions.ConfigureAwait(this.SendFailureAsync(), false);
				return true;
			}
			// Reached through a null method or a break in the keyboard-interactive and GSS-API
			// cases, and uses up one attempt.
			await TaskExtensions.ConfigureAwait(this.FailAttemptAsync(), false);
			return true;
		}

		/// <summary>
		/// Starts a code step at most once for each user, and only while keyboard-interactive is
		/// still listed. mabdp writes the verifier and prompt options straight into the pending
		/// fields. The reply offers keyboard-interactive as the only method to continue with.
		/// </summary>
		private async Task<bool> TryStartSecondFactorAsync(ozetd result)
		{
			if (this.secondFactorPending || !this.remainingMethods.Contains("keyboard-interactive") || !result.mabdp(out this.pendingCodeVerifier, out this.pendingPromptOptions))
			{
				return false;
			}
			this.secondFactorPending = true;
			this.pendingResult = result;
			await TaskExtensions.ConfigureAwait(this.session.fcsrj(new bjzjd(true, new string[]
			{
				"keyboard-interactive"
			})), false);
			return true;
		}

		private async Task SendFailureAsync()
		{
			// The failure reply lists the methods still open for this user.
			await TaskExtensions.ConfigureAwait(this.session.fcsrj(new bjzjd(false, this.remainingMethods)), false);
		}

		/// <summary>
		/// The count goes down before the check, so with a budget of 3: 3→2 replies, 2→1 replies,
		/// and 1→0 throws from qabkm instead of replying.
		/// </summary>
		private async Task FailAttemptAsync()
		{
			this.remainingAttempts--;
			if (this.remainingAttempts <= 0)
			{
				throw this.session.qabkm(SshProblem.bfkcq, "Too many authentication attempts.", true);
			}
			await TaskExtensions.ConfigureAwait(this.SendFailureAsync(), false);
		}

		/// <summary>
		/// Token packets are valid only between the start of the context and its completion. Each
		/// token goes to the context, which sets gssapiComplete, and an empty output token sends
		/// nothing back.
		/// </summary>
		private async Task<bool> HandleGssapiTokenAsync(lsujn message)
		{
			if (this.gssapiAuthentication == null || this.gssapiComplete)
			{
				throw new SshException(true, SshProblem.PacketParseError, "Unexpected packet.");
			}
			byte[] data = message.qnsnj;
			byte[] nextMessage = this.gssapiAuthentication.GetNextMessage(data, out this.gssapiComplete);
			if (nextMessage.Length != 0)
			{
				await TaskExtensions.ConfigureAwait(this.session.fcsrj(new lsujn(nextMessage)), false);
			}
			return true;
		}

		/// <summary>
		/// The MIC is valid only after the token exchange has finished. It is checked against
		/// gcjpl, the byte 50, the user, "ssh-connection" and "gssapi-with-mic", in that order.
		/// </summary>
		private async Task<bool> HandleGssapiMicAsync(txrfk message)
		{
			if (this.gssapiAuthentication == null || !this.gssapiComplete)
			{
				throw new SshException(true, SshProblem.PacketParseError, "Unexpected packet.");
			}
			SshWriter buffer = new SshWriter(EncodingTools.UTF8);
			SshPacket.xrtqq(buffer, this.session.gcjpl, false);
			SshPacket.ifmfx(buffer, 50);
			SshPacket.lzohi(buffer, this.userName);
			SshPacket.lzohi(buffer, "ssh-connection");
			SshPacket.lzohi(buffer, "gssapi-with-mic");
			bool verified = this.gssapiAuthentication.VerifySignature(message.dnhpz, buffer.ToArray());
			try
			{
				if (!verified)
				{
					await TaskExtensions.ConfigureAwait(this.FailAttemptAsync(), false);
					return true;
				}
				ozetd result = await TaskExtensions.ConfigureAwait<ozetd>(this.userAuthentication.iucoh(this.gssapiAuthentication.ccjon()), false);
				if (result == null)
				{
					this.session.sglbh(LogLevel.Debug, "Unable to authenticate '{0}' using GSS-API.", this.userName);
					await TaskExtensions.ConfigureAwait(this.FailAttemptAsync(), false);
					return true;
				}
				// Unlike password and publickey, this path does not call
				// TryStartSecondFactorAsync.
				this.remainingMethods.Remove("gssapi-with-mic");
				if (result.vrkgp)
				{
					this.session.sglbh(LogLevel.Debug, "Partially authenticated '{0}'.", this.userName);
					await TaskExtensions.ConfigureAwait(this.session.fcsrj(new bjzjd(true, result.ldonl)), false);
					return true;
				}
				this.authenticatedUser = result.yarlj;
				await TaskExtensions.ConfigureAwait(this.session.fcsrj(new ipguo()), false);
				return false;
			}
			finally
			{
				// The context is disposed whatever the outcome, so a later gssapi-with-mic request
				// can open a new one.
				this.gssapiAuthentication.Dispose();
				this.gssapiAuthentication = null;
			}
		}

		private async Task<bool> HandleInfoResponseAsync(zesqm response)
		{
			// A rejected answer uses up an attempt. An accepted answer with a null yvfqu means the
			// handler wants more input, such as a code after a password, so another prompt is
			// sent.
			bool accepted = await TaskExtensions.ConfigureAwait<bool>(this.keyboardInteractiveHandler.ngrbr(response.shrcu), false);
			if (!accepted)
			{
				this.session.sglbh(LogLevel.Debug, "Response from '{0}' not accepted.", this.userName);
				await TaskExtensions.ConfigureAwait(this.FailAttemptAsync(), false);
				return true;
			}
			ozetd result = this.keyboardInteractiveHandler.yvfqu();
			if (result == null)
			{
				await TaskExtensions.ConfigureAwait(this.SendInfoRequestAsync(), false);
				return true;
			}
			this.remainingMethods.Remove("keyboard-interactive");
			if (result.vrkgp)
			{
				this.session.sglbh(LogLevel.Debug, "Partially authenticated '{0}'.", this.userName);
				await TaskExtensions.ConfigureAwait(this.session.fcsrj(new bjzjd(true, result.ldonl)), false);
				return true;
			}
			this.authenticatedUser = result.yarlj;
			await TaskExtensions.ConfigureAwait(this.session.fcsrj(new ipguo()), false);
			return false;
		}

		private async Task SendInfoRequestAsync()
		{
			string name;
			string instruction;
			string[] prompts;
			bool[] echo;
			// The handler supplies the prompts, and they are sent to the client as xezit.
			this.keyboardInteractiveHandler.ipqth(out name, out instruction, out prompts, out echo);
			await TaskExtensions.ConfigureAwait(this.session.fcsrj(new xezit(name, instruction, prompts, echo)), false);
		}

		/// <summary>
		/// Disposes any open GSS-API context before the base teardown.
		/// </summary>
		protected override Task bnsxo()
		{
			Rebex.Security.Authentication.SspiAuthentication sspiAuthentication = this.gssapiAuthentication;
			if (sspiAuthentication != null)
			{
				sspiAuthentication.Dispose();
			}
			return base.bnsxo();
		}

		private readonly dqubd session;

		private readonly donll authenticationFactory;

		private iyarf userAuthentication;

		private string userName;

		private string serviceName;

		/// <summary>
		/// Methods still open to the current user. Each one is removed when it succeeds, and the
		/// list is what failure replies report.
		/// </summary>
		private List<string> remainingMethods;

		private qqkjw authenticatedUser;

		private yvzux keyboardInteractiveHandler;

		private Rebex.Security.Authentication.SspiAuthentication gssapiAuthentication;

		/// <summary>
		/// Set by the context when the token exchange ends. It decides whether token packets or the
		/// MIC packet are accepted.
		/// </summary>
		private bool gssapiComplete;

		private int remainingAttempts;

		private bool bannerSent;

		private string banner;

		/// <summary>
		/// Set by TryStartSecondFactorAsync. It restricts requests to keyboard-interactive until
		/// the user changes.
		/// </summary>
		private bool secondFactorPending;

		/// <summary>
		/// Holds the first-factor result and the code data until a keyboard-interactive request
		/// builds a handler from them.
		/// </summary>
		private ozetd pendingResult;

		private Func<string, Task<bool?>> pendingCodeVerifier;

		private IDictionary<string, object> pendingPromptOptions;

		/// <summary>
		/// Works in two modes. In password mode it sends one hidden "Password: " prompt and checks
		/// the answer with jkuan. If that result gives a verifier through mabdp, the handler
		/// switches to code mode and keeps the result until the code is verified.
		/// </summary>
		private class DefaultKeyboardInteractiveHandler : yvzux
		{
			public DefaultKeyboardInteractiveHandler(iyarf authentication, string serviceName, string userName)
			{
				this.authentication = authentication;
				this.serviceName = serviceName;
				this.userName = userName;
			}

			/// <summary>
			/// In code mode the prompt text comes from the options, with defaults, and echo is on
			/// only if the "echo" option is a boolean true. The password prompt is produced only
			/// once, and a later call returns nulls.
			/// </summary>
			void yvzux.ipqth(out string name, out string instruction, out string[] prompts, out bool[] echo)
			{
				if (this.codeVerifier != null)
				{
					name = (this.GetOption("name") as string ?? "");
					instruction = (this.GetOption("instruction") as string ?? "Verification code:");
					prompts = new string[]
					{
						this.GetOption("prompt") as string ?? "Enter code:"
					};
					object obj = this.GetOption("echo");
					echo = new bool[]
					{
						obj is bool && (bool)obj
					};
					return;
				}
				if (this.passwordPrompted)
				{
					name = null;
					instruction = null;
					prompts = null;
					echo = null;
					return;
				}
				this.passwordPrompted = true;
				name = "";
				instruction = "";
				prompts = new string[]
				{
					"Password: "
				};
				// A new bool array holds false, so the password is not echoed.
				echo = new bool[1];
			}

			private object GetOption(string key)
			{
				object result;
				if (this.promptOptions == null || !this.promptOptions.TryGetValue(key, out result))
				{
					result = null;
				}
				return result;
			}

			ozetd yvzux.yvfqu()
			{
				if (this.codeVerifier != null)
				{
					return null;
				}
				return this.result;
			}

			/// <summary>
			/// In code mode exactly one answer is allowed. A verifier returning true clears the
			/// verifier, so yvfqu returns the stored result. Returning false clears both and
			/// rejects the answer. Returning null accepts the answer but leaves the verifier set,
			/// so the code is prompted for again.
			/// </summary>
			async Task<bool> yvzux.ngrbr(string[] responses)
			{
				if (this.codeVerifier != null)
				{
					if (responses.Length != 1)
					{
						return false;
					}
					bool? accepted = await TaskExtensions.ConfigureAwait<bool?>(this.codeVerifier(responses[0]), false);
					if (accepted == true)
					{
						this.codeVerifier = null;
						return true;
					}
					if (accepted == false)
					{
						this.result = null;
						this.codeVerifier = null;
						return false;
					}
					return true;
				}
				// Exactly one password is accepted, and only while no result is stored.
				if (responses.Length != 1 || this.result != null)
				{
					return false;
				}
				this.result = await TaskExtensions.ConfigureAwait<ozetd>(this.authentication.jkuan(responses[0]), false);
				if (this.result != null)
				{
					this.result.mabdp(out this.codeVerifier, out this.promptOptions);
				}
				return this.result != null;
			}

			void yvzux.pidhu()
			{
				// passwordPrompted is not reset here, and the caller discards the handler right
				// after this call.
				this.result = null;
				this.codeVerifier = null;
				this.promptOptions = null;
			}

			internal void SetPendingVerification(ozetd result, Func<string, Task<bool?>> codeVerifier, IDictionary<string, object> promptOptions)
			{
				this.result = result;
				this.codeVerifier = codeVerifier;
				this.promptOptions = promptOptions;
			}

			private readonly iyarf authentication;

			private readonly string serviceName;

			private readonly string userName;

			private bool passwordPrompted;

			private ozetd result;

			private Func<string, Task<bool?>> codeVerifier;

			private IDictionary<string, object> promptOptions;
		}
	}
}
