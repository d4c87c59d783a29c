/*
 * Builds the client's first handshake message, sends it and hands control to the server-hello
 * state. ProtocolProcessor runs its steps in order: it flushes pending output, builds the hello,
 * appends it to the transcript, writes it, and then creates the next context with the same
 * timeout. BuildClientHello gathers the random values, the key shares and the extensions, and may
 * merge in settings for older protocol versions. It then applies padding and, when a pre-shared
 * key is offered, hands the message to ComputeBinders. When binding finishes at once, the binder
 * keys are cleared before the message is returned.
 */
using HandshakeMessageType = Rebex.Net.HandshakeType;
using System;
using System.Linq;
using Rebex;
using Rebex.Net;

namespace pririvia
{
	internal class ClientHelloContext : HandshakeContext
	{
		/// <summary>
		/// Supplies the 32-byte client random and the 32-byte session id.
		/// </summary>
		private readonly IRandomBytesGenerator randomBytesGenerator;
		private readonly IKeyPairGenerator keyPairGenerator;
		private readonly IPskTicketService pskTicketService;
		private readonly IPskBinderService pskBinderService;

		/// <summary>
		/// All four services are required; a null one throws ArgumentNullException before any field
		/// is stored.
		/// </summary>
		public ClientHelloContext(TlsContext tlsContext, ConnectionInfo connectionInfo, int clientHelloSentTimeout, IRandomBytesGenerator randomBytesGenerator, IKeyPairGenerator keyPairGenerator, IPskTicketService pskTicketService, IPskBinderService pskBinderService)
			: base(tlsContext, connectionInfo, ConnectionEnd.Client, HandshakeProcessingState.ClientHello, clientHelloSentTimeout, pririvia.Optional<HelloRetryRequest>.None)
		{
			if (randomBytesGenerator == null)
			{
				throw new ArgumentNullException(nameof(randomBytesGenerator));
			}

			if (keyPairGenerator == null)
			{
				throw new ArgumentNullException(nameof(keyPairGenerator));
			}

			if (pskTicketService == null)
			{
				throw new ArgumentNullException(nameof(pskTicketService));
			}

			if (pskBinderService == null)
			{
				throw new ArgumentNullException(nameof(pskBinderService));
			}

			this.randomBytesGenerator = randomBytesGenerator;
			this.keyPairGenerator = keyPairGenerator;
			this.pskTicketService = pskTicketService;
			this.pskBinderService = pskBinderService;
		}

		/// <summary>
		/// Overwrites the inherited speed fields; externalSpeed may be null.
		/// </summary>
		public void SetTimeouts(int internalSpeed, int? externalSpeed)
		{
			protocolSpeed = internalSpeed;
			externalProtocolSpeed = externalSpeed;
		}

		/// <summary>
		/// Each step of the query waits for the one before it, so the hello is appended to the
		/// transcript before it is written, and the state moves to ServerHello only after sending;
		/// the transcript output becomes the result's output.
		/// </summary>
		protected override AsyncValue<HandshakeProcessorResult> ProtocolProcessor(InnerProcessingContext innerContext)
		{
			return
				from pending in WriteAsync(innerContext)
				from clientHello in BuildClientHello(innerContext)
				from output in AppendToTranscriptAsync(clientHello)
				from sent in WriteAsync(clientHello)
				let nextContext = transitions.Create(this, HandshakeProcessingState.ServerHello, timeout)
				select new HandshakeProcessorResult(nextContext, (OneOrMany<HandshakeOutput>)output);
		}

		private AsyncValue<ClientHello> BuildClientHello(InnerProcessingContext innerContext)
		{
			ClientHandshakeParameters parameters = innerContext.Parameters;
			handshakeParameters = parameters;

			// The session id is filled with fresh random bytes rather than left empty.
			ArraySlice<byte> random = randomBytesGenerator.GetRandomBytes(32);
			ArraySlice<byte> sessionId = randomBytesGenerator.GetRandomBytes(32);
			OneOrMany<KeyShareEntry> keyShares = default(OneOrMany<KeyShareEntry>);

			if (parameters.SupportsTls13)
			{
				logger.Log(LogLevel.Debug, "TLS", "Generating key shares.");
				// Only curves marked ForceSet get a key pair, and every generated pair is also
				// added to innerContext.
				int forcedShares = 0;

				for (int index = 0; index < parameters.KeyShareCurves.Count; index++)
				{
					var curve = parameters.KeyShareCurves[index];

					if (curve.ForceSet)
					{
						forcedShares++;

						var generatedKeyPair = keyPairGenerator.GenerateKeyPair(ConnectionEnd.Client, curve.NamedCurve);

						innerContext.AddKeyPair(generatedKeyPair);

						// Only the first forced curve's entry is stored here, which is enough when
						// just one curve is forced.
						if (keyShares.IsEmpty)
						{
							keyShares = new OneOrMany<KeyShareEntry>(new KeyShareEntry(generatedKeyPair.NamedCurve, generatedKeyPair.Public));
						}
					}
				}

				// With two or more forced curves, for example two forced groups giving
				// forcedShares 2, the share list is rebuilt from all of innerContext.KeyPairs
				// rather than from the single stored entry.
				if (forcedShares > 1)
				{
					keyShares = (OneOrMany<KeyShareEntry>)innerContext.KeyPairs.Select(keyPair => new KeyShareEntry(keyPair.NamedCurve, keyPair.Public)).ToArray();
				}

				if (keyShares.IsEmpty)
				{
					logger.Log(LogLevel.Debug, "TLS", "No key shares generated.");
				}
				else if (logger.Level <= LogLevel.Debug)
				{
					LogHelper.Write(logger, LogLevel.Debug, "TLS", () => StringUtil.Format("Key shares generated ({0}).", string.Join(", ", keyShares.Select(entry => NamedGroupNames.GetName(entry.NamedCurve)).ToArray())));
				}
			}

			ExtensionListBuilder extensions = ExtensionListBuilder.Create();

			// PSK modes are sent only when at least one is configured, and without them sendPsk
			// below is false, so no pre-shared key is offered.
			bool hasPskModes = parameters.PskKeyExchangeModes.Any();
			if (hasPskModes)
			{
				extensions.Add(new PskKeyExchangeModesExtension(parameters.PskKeyExchangeModes, HandshakeMessageType.ClientHello));
			}

			// These four extensions are always added; the key share list is empty when TLS 1.3 is
			// not supported.
			extensions.Add(new SupportedVersionsExtension(GetSupportedVersions(parameters), HandshakeMessageType.ClientHello));
			extensions.Add(new SupportedGroupsExtension(parameters.SupportedGroups, HandshakeMessageType.ClientHello));
			extensions.Add(new SignatureSchemeListExtension(ExtensionType.SignatureAlgorithms, parameters.SignatureAlgorithms, HandshakeMessageType.ClientHello));
			extensions.Add(new KeyShareExtension(keyShares, HandshakeMessageType.ClientHello));

			// Server names are sent only when SNI is not disabled and at least one name exists.
			if (!parameters.ServerNameIndicationDisabled && parameters.ServerNames.HasItems)
			{
				extensions.Add(new ServerNameExtension((OneOrMany<ServerName>)parameters.ServerNames, HandshakeMessageType.ClientHello));
			}

			if (parameters.EarlyDataEnabled)
			{
				// Early data is requested with no size value.
				extensions.Add(new EarlyDataExtension(default(uint?), HandshakeMessageType.ClientHello));
			}

			if (parameters.PostHandshakeAuthEnabled)
			{
				extensions.Add(PostHandshakeAuthExtension.Instance);
			}

			bool hasLegacyParameters = parameters.LegacyParameters.HasValue;
			TlsParameters legacyParameters = null;
			// Extensions for the older protocol versions are taken from the legacy TlsParameters
			// and appended to the same builder.
			if (hasLegacyParameters)
			{
				legacyParameters = parameters.LegacyParameters.GetValue();
				LegacyClientHello.AddExtensions(legacyParameters, extensions);
			}

			if (parameters.SessionTicketsEnabled)
			{
				extensions.Add(SessionTicketExtension.Empty);
			}

			OneOrMany<PskTicket> tickets = parameters.PskTickets;
			// A ticket counts only if IsUsable; for example, several tickets of which none is
			// usable give false even when PSK modes are set.
			bool sendPsk = hasPskModes && ((tickets.IsSingle && tickets.Single.IsUsable) || (tickets.IsMany && tickets.Many.Any(ticket => ticket.IsUsable)));

			pririvia.Optional<PreSharedKeyExtension> preSharedKey = pririvia.Optional<PreSharedKeyExtension>.None;

			// Padding is added with length 0 before the pre-shared key, so the key extension is
			// the last one added, as TLS 1.3 requires; its real size is set later by ApplyPadding.
			if (parameters.PaddingEnabled)
			{
				var paddingExtension = new PaddingExtension(0, HandshakeMessageType.ClientHello);
				extensions.Add(paddingExtension);
			}

			if (sendPsk)
			{
				PreSharedKeyExtension preSharedKeyExtension = PskHelper.CreateExtension(tickets);
				extensions.Add(preSharedKeyExtension);
				preSharedKey = (pririvia.Optional<PreSharedKeyExtension>)preSharedKeyExtension;
			}

			// The version field says TLS 1.2, and only null compression is offered; the versions
			// actually supported go in the extension.
			ClientHello clientHello = new ClientHello(ProtocolVersion.Tls12, random, sessionId, innerContext.CipherSuites, (ArraySlice<byte>)ClientHello.NullCompression, (ExtensionList)extensions, preSharedKey);
			ClientHello result;

			// A merge happens only when the legacy parameters allow TLS 1.0, 1.1 or 1.2; otherwise
			// the hello built above is used as it is.
			if (hasLegacyParameters && legacyParameters.SupportsAnyVersion(TlsVersion.TLS10 | TlsVersion.TLS11 | TlsVersion.TLS12))
			{
				var applicableSuites = CipherSuiteSelector.GetApplicable(legacyParameters);

				if (LogHelper.IsEnabled(logger, LogLevel.Debug))
				{
					// Both cipher-suite sets are logged as hexadecimal bitmasks.
					LogHelper.WriteFormat(logger, LogLevel.Debug, "TLS", "Enabled cipher suites: 0x{0:X}.", legacyParameters.GetEnabledCipherSuites());
					LogHelper.WriteFormat(logger, LogLevel.Debug, "TLS", "Applicable cipher suites: 0x{0:X}.", applicableSuites.CipherSuites);
				}

				var legacySettings = CipherSuiteSelector.CreateSettings(legacyParameters, applicableSuites, true, null, false, null);
				result = LegacyClientHello.Merge(clientHello, legacySettings);
			}
			else
			{
				result = clientHello;
			}

			if (parameters.PaddingEnabled)
			{
				// Padding is applied to the final message, after any merge.
				result.ApplyPadding(parameters.PaddingLength);
			}

			// Binders are computed only when the final message carries a pre-shared key; otherwise
			// the message is wrapped as a completed value.
			AsyncValue<ClientHello> built = result.HasPreSharedKey ? ComputeBinders(result, parameters, preSharedKey, tickets) : (AsyncValue<ClientHello>)result;

			// When the value is already complete and is a different object, such as a merged
			// message, the original hello is disposed; a pending value leaves it alone.
			if (!built.IsPending && !ReferenceEquals(built.Result, clientHello))
			{
				clientHello.Dispose();
			}

			return built;
		}

		private AsyncValue<ClientHello> ComputeBinders(ClientHello clientHello, ClientHandshakeParameters parameters, pririvia.Optional<PreSharedKeyExtension> preSharedKey, OneOrMany<PskTicket> tickets)
		{
			// The encoded form is attached to the message before the binder computation starts.
			ArraySlice<byte> encoded = HandshakeEncoder.Encode(clientHello);
			clientHello.EncodedBytes = encoded;

			OneOrMany<PskIdentity> identities = preSharedKey.GetValue().Offer.Identities;
			AsyncValue<PskBinderResult> binding = PskHelper.ComputeBindersAsync(clientHello, parameters, tickets, identities, pskTicketService, pskBinderService);

			// If binding completed at once, its keys are cleared (Clear for one key, ClearAll for
			// several) before the bound hello is returned; a pending result is passed on and its
			// keys are not cleared here.
			if (binding.IsCompleted)
			{
				PskBinderResult binderResult = binding.Result;
				OneOrMany<BinderKey> keys = binderResult.Keys;

				if (keys.IsSingle)
				{
					KeyMaterial.Clear(keys.Single);
				}
				else
				{
					KeyMaterial.ClearAll(keys);
				}

				return (AsyncValue<ClientHello>)binderResult.ClientHello;
			}

			return (AsyncValue<ClientHello>)binding.Pending;
		}

		/// <summary>
		/// Returns the configured versions unchanged.
		/// </summary>
		private static OneOrMany<ProtocolVersion> GetSupportedVersions(ClientHandshakeParameters parameters)
		{
			return parameters.SupportedVersions;
		}
	}
}
