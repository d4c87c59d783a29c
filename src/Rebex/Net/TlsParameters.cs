/*
 * Holds the settings a TLS socket reads when it negotiates: protocol versions, TLS 1.2
 * cipher-suite masks, TLS 1.3 cipher suites, PSK modes, named groups, signature schemes,
 * certificates, session resumption and ALPN. Most setters validate their input and call
 * CheckNotInUse, and a socket takes its own copy through thbhu, which clones the instance and
 * marks the copy in use so later edits to that copy throw. Internal methods such as jaokh, jtiun
 * and hmfeh narrow the stored settings by FIPS-only mode and other flags to what a handshake may
 * actually offer. Named-group and signature-scheme lists live in immutable config objects tagged
 * with a revision; GetCurrentConfig rebuilds them under syncRoot whenever CryptoHelper reports a
 * configuration change, and shared defaults sit in static fields updated with
 * Interlocked.CompareExchange. Named options reach static flags and defaults through the mgklr
 * interface methods.
 */
namespace Rebex.Net
{
	/// <summary>
	/// TLS connection parameters.
	/// </summary>
	public class TlsParameters : pririvia.mgklr
	{
		/// <summary>
		/// Shared empty chain array used as the "no certificate" value, so the Certificate setter
		/// with null and the uigsw getter leave certificates non-null.
		/// </summary>
		internal static readonly Rebex.Security.Certificates.CertificateChain[] akzxk = new Rebex.Security.Certificates.CertificateChain[0];

		/// <summary>
		/// Shared empty result that qjmgo returns when no acceptable authorities are set.
		/// </summary>
		internal static readonly Rebex.Security.Certificates.DistinguishedName[] rbtjb = new Rebex.Security.Certificates.DistinguishedName[0];

		/// <summary>
		/// Shared empty ALPN list; GetApplicationLayerProtocols returns this same instance whenever
		/// the stored list is empty instead of allocating a new array.
		/// </summary>
		internal static readonly string[] wmjsi = new string[0];

		internal const int xppye = -1;

		/// <summary>
		/// Option names recognised by lhgom and ihjcm; this one and the next two write static
		/// pririvia.caubj flags, so they affect every instance rather than only the one they are
		/// set on.
		/// </summary>
		private const string TaskBasedCoreOption = "TlsSocket12_PreferTaskBasedCore_Option";

		private const string AsyncOperationResultOption = "TLS13_AllowAsyncOperationResultInIO_Option";

		private const string SimpleDataFlowChannelOption = "TLS13_UseSimpleDataFlowChannel_Option";

		/// <summary>
		/// Option name for defaultMinimumClientHelloSize, a static default that is read only by
		/// constructors.
		/// </summary>
		private const string ClientHelloMinSizeOption = "TLS_ClientHello_Min_Size_Option";

		/// <summary>
		/// Initial yduqd value assigned by the constructor.
		/// </summary>
		private const int DefaultCount = 2;

		/// <summary>
		/// Option name that reads or writes supportedVersionOrder (gtjfu) on this instance only.
		/// </summary>
		internal const string ucvki = "TLS13_SupportedVersionExtension_TlsVersion_Order";

		/// <summary>
		/// Set only on copies made by thbhu; once true, every setter that calls CheckNotInUse
		/// throws. Clone does not carry it over, so cloning an in-use instance yields an editable
		/// one.
		/// </summary>
		private bool isInUse;

		private TlsOptions options;

		private bool allowDeprecatedVersions;

		private bool allowVulnerableSuites;

		/// <summary>
		/// Read by each constructor into kplyx; changing it through the ClientHello size option
		/// affects only instances created afterwards.
		/// </summary>
		private static int defaultMinimumClientHelloSize = 512;

		/// <summary>
		/// Filter used by hmfeh in FIPS-only mode: it drops the ChaCha20-Poly1305 suite, and when
		/// pririvia.xhbyf.semjs is false it rejects every suite, which makes hmfeh throw.
		/// </summary>
		private static readonly System.Func<Rebex.Net.Tls13.StandardCipherSuite, bool> isFipsCipherSuite = suite => suite != Rebex.Net.Tls13.StandardCipherSuite.TLS_CHACHA20_POLY1305_SHA256 && pririvia.xhbyf.semjs;

		/// <summary>
		/// Turns a TLS 1.3 suite into its wire identifier by a plain cast of the enum value.
		/// </summary>
		private static readonly System.Func<Rebex.Net.Tls13.StandardCipherSuite, ushort> cipherSuiteToId = suite => (ushort)suite;

		/// <summary>
		/// Shared defaults built once by the static constructor and handed to every new instance;
		/// setters replace an instance's reference instead of writing into these arrays.
		/// </summary>
		private static Rebex.Net.Tls13.StandardCipherSuite[] defaultCipherSuites;

		private static ushort[] defaultCipherSuiteIds;

		private static TlsSymmetricCipherSuite[] defaultSymmetricCipherSuites;

		/// <summary>
		/// Default PSK mode config, filled by InitializePskModes with psk_dhe_ke as the only mode.
		/// </summary>
		private static enrvr defaultPskModeConfig;

		/// <summary>
		/// Starts as an empty placeholder with revision -1 and is replaced with CompareExchange
		/// once a refresh builds the real default group list.
		/// </summary>
		private static MiscellaneousParameters defaultNamedGroupConfig;

		/// <summary>
		/// Wire ids that match cipherSuites index for index; SetSymmetricCipherSuites rewrites this
		/// field, cipherSuites and symmetricCipherSuites together so the three stay aligned.
		/// </summary>
		private pririvia.ArraySlice<ushort> cipherSuiteIds;

		private TlsSymmetricCipherSuite[] symmetricCipherSuites;

		private Rebex.Net.Tls13.StandardCipherSuite[] cipherSuites;

		/// <summary>
		/// Holds both the handshake-level modes and the public wrappers the caller passed, so
		/// GetPskKeyExchangeModes can return what was set.
		/// </summary>
		private enrvr pskModeConfig;

		/// <summary>
		/// Current named-group config; SetNamedGroups, SetMiscData and GetCurrentConfig read or
		/// replace it only under syncRoot.
		/// </summary>
		private MiscellaneousParameters namedGroupConfig;

		private static ideoz defaultSignatureSchemeConfig;

		/// <summary>
		/// Current signature-scheme config, guarded by syncRoot in the same way as
		/// namedGroupConfig.
		/// </summary>
		private ideoz signatureSchemeConfig;

		private TlsEllipticCurve allowedCurves;

		private string commonName;

		private pririvia.ypqje clientHelloHandler;

		private Rebex.Security.Certificates.CertificateChain[] certificates;

		private TlsSession session;

		private string sessionId;

		private Rebex.Security.Certificates.DistinguishedName[] acceptableAuthorities;

		private TlsCertificatePolicy certificatePolicy;

		private Rebex.Security.Cryptography.DiffieHellmanParameters ephemeralDhParameters;

		private System.Security.Cryptography.RSAParameters temporaryRsaParameters;

		private bool tls13Enabled;

		private TlsVersion[] supportedVersionOrder;

		private pririvia.mfpdw handshakeExtension;

		private pririvia.nsrvw chainBuilder;

		private TlsCertificateChainMode certificateChainMode;

		/// <summary>
		/// When true, vkayu offers only psk_dhe_ke whatever pskModeConfig holds.
		/// </summary>
		private bool pskDheOnly;

		/// <summary>
		/// Backing field for yduqd; its setter clamps negative values to 0.
		/// </summary>
		private int countSetting;

		private pririvia.dswky alternateSessionCache;

		/// <summary>
		/// True after construction; assigning AllowedCurves clears it, so it marks that the curve
		/// set has not been set through the public property.
		/// </summary>
		private bool usesDefaultCurves;

		/// <summary>
		/// Backing field for kplyx, copied from the static default at construction.
		/// </summary>
		private int minimumClientHelloSize;

		/// <summary>
		/// Per-instance session cache returned by xvvdf; when null, xvvdf falls back to the shared
		/// DefaultSessionCache.Default.
		/// </summary>
		private pririvia.dswky sessionCache;

		/// <summary>
		/// Clones the TLS parameters instance.
		/// </summary>
		/// <returns>The cloned TLS parameters.</returns>
		public TlsParameters Clone()
		{
			// The object initializer runs after the constructor, so every default the constructor
			// assigns is overwritten with this instance's values. Fields are assigned directly
			// rather than through properties, which keeps ytyhn from being cleared by the
			// AllowedCurves setter. Arrays and config objects are shared by reference with the
			// source, which works because setters replace those references instead of mutating
			// them. A handler of the built-in jszqy type becomes null, so the copy lazily gets the
			// default again from ClientHelloHandler.
			return new TlsParameters
			{
				version = version,
				entity = entity,
				options = options,
				allowDeprecatedVersions = allowDeprecatedVersions,
				allowVulnerableSuites = allowVulnerableSuites,
				allowedSuites = allowedSuites,
				allowedCurves = allowedCurves,
				ytyhn = ytyhn,
				commonName = commonName,
				certificateVerifier = certificateVerifier,
				clientHelloHandler =
				(
					(clientHelloHandler == null || clientHelloHandler.GetType() == typeof(pririvia.jszqy))
					? null
					: clientHelloHandler
				),
				certificates = certificates,
				certificateRequestHandler = certificateRequestHandler,
				session = session,
				sessionId = sessionId,
				acceptableAuthorities = acceptableAuthorities,
				certificatePolicy = certificatePolicy,
				temporaryRsaParameters = temporaryRsaParameters,
				ephemeralDhParameters = ephemeralDhParameters,
				minimumDhKeySize = minimumDhKeySize,
				preferredSuites = preferredSuites,
				khybu = tls13Enabled,
				signatureHashAlgorithm = signatureHashAlgorithm,
				signatureSchemeConfig = signatureSchemeConfig,
				handshakeExtension = handshakeExtension,
				symmetricCipherSuites = symmetricCipherSuites,
				cipherSuites = cipherSuites,
				cipherSuiteIds = cipherSuiteIds,
				applicationLayerProtocols = applicationLayerProtocols,
				chainBuilder = chainBuilder,
				certificateChainMode = certificateChainMode,
				pskDheOnly = pskDheOnly,
				pskModeConfig = pskModeConfig,
				namedGroupConfig = namedGroupConfig,
				yduqd = yduqd,
				featureFlag = featureFlag,
				sendOcspStatusRequest = sendOcspStatusRequest,
				alternateSessionCache = alternateSessionCache,
				sorbe = sorbe,
				supportedVersionOrder = supportedVersionOrder,
				kplyx = kplyx
			};
		}

		/// <summary>
		/// Produces the copy a socket works with: same settings, but marked in use so that any
		/// setter calling CheckNotInUse on it throws, while the caller's own instance stays
		/// editable.
		/// </summary>
		internal TlsParameters thbhu()
		{
			TlsParameters tlsParameters = Clone();
			tlsParameters.isInUse = true;
			return tlsParameters;
		}

		/// <summary>
		/// Guard called by most setters before they write; it throws InvalidOperationException only
		/// on copies produced by thbhu.
		/// </summary>
		private void CheckNotInUse()
		{
			if (isInUse)
			{
				throw new System.InvalidOperationException("Cannot change parameters that are being used for a socket at the moment.");
			}
		}

		internal bool tavso => isInUse;

		/// <summary>SSL/TLS protocol version allowed.</summary>
		public TlsVersion Version
		{
			get
			{
				return version;
			}
			set
			{
				CheckNotInUse();
				version = value;
			}
		}

		/// <summary>
		/// When set to <see langword="true" /> then deprecated SSL 3.0 (RFC 6101) is allowed; otherwise, deprecated SSL 3.0 requests are rejected.
		/// The default value is <see langword="false" />.
		/// This flag has no meaning for TLS 1.0 requests.
		/// </summary>
		public bool AllowDeprecatedVersions
		{
			get
			{
				return allowDeprecatedVersions;
			}
			set
			{
				CheckNotInUse();
				allowDeprecatedVersions = value;
			}
		}

		/// <summary>
		/// Picks a protocol label from the version bits: exactly SSL30 gives "SSL"; a set without
		/// the SSL30 bit, such as TLS12 | TLS13, gives "TLS"; a mix such as SSL30 | TLS10 gives
		/// "TLS/SSL".
		/// </summary>
		internal string anojy()
		{
			if (version == TlsVersion.SSL30)
			{
				return "SSL";
			}
			if ((version & TlsVersion.SSL30) == 0)
			{
				return "TLS";
			}
			return "TLS/SSL";
		}

		/// <summary>
		/// Computes the versions a handshake may use: the mask starts at TlsVersion.Any, and
		/// outside FIPS-only mode it gains the TLS 1.0 and TLS 1.1 bits, plus SSL 3.0 when
		/// AllowDeprecatedVersions is true. Intersecting it with Version means a version counts
		/// only if it is both requested and permitted, so in FIPS-only mode those added bits never
		/// pass.
		/// </summary>
		internal TlsVersion jaokh()
		{
			TlsVersion tlsVersion = TlsVersion.Any;
			if (!Rebex.Security.Cryptography.CryptoHelper.UseFipsAlgorithmsOnly)
			{
				tlsVersion |= TlsVersion.TLS10 | TlsVersion.TLS11;
				if (allowDeprecatedVersions)
				{
					tlsVersion |= TlsVersion.SSL30;
				}
			}
			return version & tlsVersion;
		}

		/// <summary>
		/// Setting a handshake extension here makes vwkcm report true; this setter does not consult
		/// isInUse.
		/// </summary>
		internal pririvia.mfpdw zdwzx
		{
			get
			{
				return handshakeExtension;
			}
			set
			{
				handshakeExtension = value;
			}
		}

		/// <summary>
		/// Alternate session cache kept alongside sorbe; assignment is refused on in-use copies.
		/// </summary>
		internal pririvia.dswky sidyk
		{
			get
			{
				return alternateSessionCache;
			}
			set
			{
				CheckNotInUse();
				alternateSessionCache = value;
			}
		}

		internal bool vwkcm => handshakeExtension != null;

		/// <summary>Entity (either Client or Server) to act as.</summary>
		public TlsConnectionEnd Entity
		{
			get
			{
				return entity;
			}
			set
			{
				CheckNotInUse();
				entity = value;
			}
		}

		/// <summary>
		/// TLS options.
		/// </summary>
		public TlsOptions Options
		{
			get
			{
				return options;
			}
			set
			{
				options = value;
			}
		}

		/// <summary>
		/// Derives the TLS 1.2-and-earlier suites actually offered from AllowedSuites, removing
		/// fixed groups of bits in turn; each step only clears bits, so the result is always a
		/// subset of AllowedSuites.
		/// </summary>
		internal TlsCipherSuite jtiun()
		{
			TlsCipherSuite suites = allowedSuites;
			if (!allowVulnerableSuites)
			{
				// Clears a fixed set of suite bits unless AllowVulnerableSuites is true.
				suites &= (TlsCipherSuite)(-723354L);
			}
			// A second fixed mask is cleared whenever pririvia.xhbyf.kwsqm(16, 16) returns false.
			if (!pririvia.xhbyf.kwsqm(16, 16))
			{
				suites &= (TlsCipherSuite)(-4499201580859393L);
			}
			// In FIPS-only mode only AES suites with DHE, ECDHE or anonymous DH key exchange
			// survive; suites with plain RSA key transport are removed even if allowed.
			if (Rebex.Security.Cryptography.CryptoHelper.UseFipsAlgorithmsOnly)
			{
				suites &= TlsCipherSuite.DHE_RSA_WITH_AES_128_CBC_SHA
					| TlsCipherSuite.DHE_RSA_WITH_AES_256_CBC_SHA
					| TlsCipherSuite.DHE_RSA_WITH_AES_128_CBC_SHA256
					| TlsCipherSuite.DHE_RSA_WITH_AES_256_CBC_SHA256
					| TlsCipherSuite.ECDHE_RSA_WITH_AES_128_CBC_SHA
					| TlsCipherSuite.ECDHE_RSA_WITH_AES_256_CBC_SHA
					| TlsCipherSuite.ECDHE_RSA_WITH_AES_128_CBC_SHA256
					| TlsCipherSuite.ECDHE_RSA_WITH_AES_256_CBC_SHA384
					| TlsCipherSuite.ECDHE_ECDSA_WITH_AES_128_CBC_SHA
					| TlsCipherSuite.ECDHE_ECDSA_WITH_AES_256_CBC_SHA
					| TlsCipherSuite.ECDHE_ECDSA_WITH_AES_128_CBC_SHA256
					| TlsCipherSuite.ECDHE_ECDSA_WITH_AES_256_CBC_SHA384
					| TlsCipherSuite.DHE_RSA_WITH_AES_128_GCM_SHA256
					| TlsCipherSuite.DHE_RSA_WITH_AES_256_GCM_SHA384
					| TlsCipherSuite.ECDHE_ECDSA_WITH_AES_128_GCM_SHA256
					| TlsCipherSuite.ECDHE_ECDSA_WITH_AES_256_GCM_SHA384
					| TlsCipherSuite.ECDHE_RSA_WITH_AES_128_GCM_SHA256
					| TlsCipherSuite.ECDHE_RSA_WITH_AES_256_GCM_SHA384
					| TlsCipherSuite.DH_anon_WITH_AES_256_CBC_SHA256
					| TlsCipherSuite.DH_anon_WITH_AES_128_CBC_SHA256
					| TlsCipherSuite.DH_anon_WITH_AES_128_CBC_SHA
					| TlsCipherSuite.DH_anon_WITH_AES_256_CBC_SHA;
			}
			return suites;
		}

		/// <summary>
		/// Specifies whether to use a less-secure encryption for compatibility. This flag should be only used if it is necessary
		/// to interoperate with a specific peer that has no better encryption standard implemented.
		/// Default value is <c>False</c>.
		/// </summary>
		/// <seealso cref="P:Rebex.Net.TlsParameters.Options" />
		public bool AllowVulnerableSuites
		{
			get
			{
				return allowVulnerableSuites;
			}
			set
			{
				CheckNotInUse();
				allowVulnerableSuites = value;
			}
		}

		/// <summary>
		/// Allowed cipher suites.
		/// </summary>
		public TlsCipherSuite AllowedSuites
		{
			get
			{
				return allowedSuites;
			}
			set
			{
				CheckNotInUse();
				allowedSuites = value;
			}
		}

		/// <summary>
		/// Allowed ECC curves.
		/// </summary>
		public TlsEllipticCurve AllowedCurves
		{
			get
			{
				return allowedCurves;
			}
			set
			{
				CheckNotInUse();
				allowedCurves = value;
				// Any explicit assignment, even of the same value, marks the curve set as no
				// longer the default.
				ytyhn = false;
			}
		}

		internal bool ytyhn
		{
			get
			{
				return usesDefaultCurves;
			}
			set
			{
				usesDefaultCurves = value;
			}
		}

		internal int yduqd
		{
			get
			{
				return countSetting;
			}
			set
			{
				CheckNotInUse();
				// Negative values are stored as 0; for example -5 becomes 0, while 3 is kept.
				countSetting = ((value < 0) ? 0 : value);
			}
		}

		/// <summary>
		/// Sets the collection of symmetric cipher suites (AES-128-GCM, AES-256-GCM, CHACHA-POLY1305)
		/// to be used in TLS 1.3 handshakes.
		/// </summary>
		/// <param name="schemes">Array of symmetric cipher suites that define the new set.</param>
		/// <exception cref="T:System.ArgumentException"><paramref name="schemes" /> contains duplicate values or unsupported ones.</exception>
		public void SetSymmetricCipherSuites(params TlsSymmetricCipherSuite[] schemes)
		{
			if (schemes == null)
			{
				throw new System.ArgumentNullException("schemes");
			}
			// Mapped TLS 1.3 suites are collected here in caller order; the array is only
			// published after every entry has been checked.
			Rebex.Net.Tls13.StandardCipherSuite[] array = new Rebex.Net.Tls13.StandardCipherSuite[schemes.Length];
			pririvia.frkks<Rebex.Net.Tls13.StandardCipherSuite, pririvia.xoiaq<Rebex.Net.Tls13.StandardCipherSuite>> seen = pririvia.tjbqw.bborn<Rebex.Net.Tls13.StandardCipherSuite>(array);
			for (int i = 0; i < schemes.Length; i++)
			{
				TlsSymmetricCipherSuite tlsSymmetricCipherSuite = schemes[i];
				// Each entry must be non-null, must map to a supported TLS 1.3 suite through
				// vhdke, and must not map to a suite already seen; the first failure throws
				// ArgumentException and leaves the current settings untouched.
				if (tlsSymmetricCipherSuite == null)
				{
					throw new System.ArgumentException(pririvia.StringUtil.Format("The 'schemes' array contains a null item at index {0}.", i), "schemes");
				}
				pririvia.Optional<Rebex.Net.Tls13.StandardCipherSuite> mapped = tlsSymmetricCipherSuite.vhdke();
				if (mapped.IsEmpty)
				{
					throw new System.ArgumentException(pririvia.StringUtil.Format("Unsupported cipher suite '{0}'.", tlsSymmetricCipherSuite), "schemes");
				}
				Rebex.Net.Tls13.StandardCipherSuite value = mapped.GetValue();
				if (seen.myckm(value))
				{
					throw new System.ArgumentException(pririvia.StringUtil.Format("Duplicate cipher suite '{0}'.", tlsSymmetricCipherSuite), "schemes");
				}
				seen.iqvzq(value);
			}
			// The in-use check comes after validation, so a bad argument reports ArgumentException
			// even on an in-use copy.
			CheckNotInUse();
			// The caller's array is cloned, so later edits to it do not reach this instance; an
			// empty array is accepted here but makes hmfeh throw at handshake time.
			symmetricCipherSuites = (TlsSymmetricCipherSuite[])schemes.Clone();
			cipherSuites = array;
			cipherSuiteIds = (pririvia.ArraySlice<ushort>)System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(cipherSuites, cipherSuiteToId));
		}

		/// <summary>
		/// Gets the collection of symmetric cipher suites (AES-128-GCM, AES-256-GCM, CHACHA-POLY1305)
		/// to be used in TLS 1.3 handshakes.
		/// </summary>
		/// <returns>Array of the symmetric cipher suites.</returns>
		public System.Collections.Generic.IEnumerable<TlsSymmetricCipherSuite> GetSymmetricCipherSuites()
		{
			return (TlsSymmetricCipherSuite[])symmetricCipherSuites.Clone();
		}

		/// <summary>
		/// Returns the TLS 1.3 suites and their wire ids for a handshake, throwing a fatal
		/// HandshakeFailure TlsException when nothing usable remains.
		/// </summary>
		internal autro hmfeh()
		{
			if (cipherSuites.Length == 0)
			{
				throw new TlsException(pririvia.tcpcj.Fatal, pririvia.TlsAlertDescription.HandshakeFailure, "All usable cipher suites have been disabled.");
			}
			// Outside FIPS-only mode the configured arrays are returned as they are, with no copy.
			if (!Rebex.Security.Cryptography.CryptoHelper.UseFipsAlgorithmsOnly)
			{
				return new autro(cipherSuites, cipherSuiteIds);
			}
			// In FIPS-only mode the stored arrays can still be reused when ChaCha20-Poly1305 is
			// absent and pririvia.xhbyf.semjs is true, since the filter would then keep every
			// suite.
			if (!(System.Array.IndexOf(cipherSuites, Rebex.Net.Tls13.StandardCipherSuite.TLS_CHACHA20_POLY1305_SHA256) > -1) && pririvia.xhbyf.semjs)
			{
				return new autro(cipherSuites, cipherSuiteIds);
			}
			// Otherwise a filtered copy is built and ids are recomputed to stay aligned; for
			// example [AES_128_GCM, CHACHA20] with semjs true yields [AES_128_GCM], while semjs
			// false empties the list and throws.
			Rebex.Net.Tls13.StandardCipherSuite[] array = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Where(cipherSuites, isFipsCipherSuite));
			if (array.Length == 0)
			{
				throw new TlsException(pririvia.tcpcj.Fatal, pririvia.TlsAlertDescription.HandshakeFailure, "All usable cipher suites have been disabled.");
			}
			ushort[] ids = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(array, cipherSuiteToId));
			return new autro(array, ids);
		}

		/// <summary>
		/// Gets TLS 1.3 PSK key exchange modes.
		/// </summary>
		/// <returns>Enumeration of key exchange modes.</returns>
		public System.Collections.Generic.IEnumerable<TlsPskKeyExchangeMode> GetPskKeyExchangeModes()
		{
			// Returns a copy of the public modes, so callers cannot change the stored
			// configuration.
			return pskModeConfig.immau.Clone();
		}

		/// <summary>
		/// Sets TLS 1.3 PSK key exchange mode.
		/// </summary>
		/// <param name="pskKeyExchangeModes">Array of key exchange modes.</param>
		/// <exception cref="T:System.ArgumentException"><paramref name="pskKeyExchangeModes" /> contains duplicate values.</exception>
		public void SetPskKeyExchangeModes(params TlsPskKeyExchangeMode[] pskKeyExchangeModes)
		{
			if (pskKeyExchangeModes == null)
			{
				throw new System.ArgumentNullException("pskKeyExchangeModes");
			}
			// Handshake-level modes are built here; only the slots before index i are searched for
			// duplicates, since later slots are not filled yet.
			Rebex.Net.Tls13.HandshakeProtocol.Extensions.PskKeyExchangeMode[] array = new Rebex.Net.Tls13.HandshakeProtocol.Extensions.PskKeyExchangeMode[pskKeyExchangeModes.Length];
			for (int i = 0; i < pskKeyExchangeModes.Length; i++)
			{
				TlsPskKeyExchangeMode tlsPskKeyExchangeMode = pskKeyExchangeModes[i];
				if (tlsPskKeyExchangeMode == null)
				{
					throw new System.ArgumentException(pririvia.StringUtil.Format("The 'pskKeyExchangeModes' array contains a null item at index {0}.", i), "pskKeyExchangeModes");
				}
				Rebex.Net.Tls13.HandshakeProtocol.Extensions.PskKeyExchangeMode pskKeyExchangeMode = tlsPskKeyExchangeMode.GetMode();
				if (pririvia.ArrayUtil.AsMemory(array, 0, i).bofex(pskKeyExchangeMode))
				{
					throw new System.ArgumentException(pririvia.StringUtil.Format("Duplicate PSK key exchange mode '{0}'.", tlsPskKeyExchangeMode), "pskKeyExchangeModes");
				}
				array[i] = pskKeyExchangeMode;
			}
			// As with the other setters, validation runs first and the config is only replaced
			// once every mode passed.
			CheckNotInUse();
			pskModeConfig = new enrvr((pririvia.ArraySlice<Rebex.Net.Tls13.HandshakeProtocol.Extensions.PskKeyExchangeMode>)array, (pririvia.ArraySlice<TlsPskKeyExchangeMode>)pskKeyExchangeModes);
		}

		/// <summary>
		/// Gets TLS 1.3 named groups order.
		/// </summary>
		/// <returns>Collection of named groups.</returns>
		public System.Collections.Generic.IEnumerable<TlsNamedGroup> GetNamedGroups()
		{
			// Goes through GetNamedGroupConfig, so reading the list may first refresh the config
			// if the crypto configuration has changed.
			return GetNamedGroupConfig().vzxto.Clone();
		}

		/// <summary>
		/// Sets TLS 1.3 named groups order.
		/// </summary>
		/// <param name="namedGroups">Ordered list of named groups.</param>
		/// <exception cref="T:System.ArgumentException"><paramref name="namedGroups" /> contains duplicate values.</exception>
		public void SetNamedGroups(params TlsNamedGroup[] namedGroups)
		{
			if (namedGroups == null)
			{
				throw new System.ArgumentNullException("namedGroups");
			}
			// Key shares are built one per group; a group whose key share equals one already
			// stored is rejected as a duplicate.
			pririvia.TlsKeyShare[] array = new pririvia.TlsKeyShare[namedGroups.Length];
			for (int i = 0; i < namedGroups.Length; i++)
			{
				TlsNamedGroup tlsNamedGroup = namedGroups[i];
				if (tlsNamedGroup == null)
				{
					throw new System.ArgumentException(pririvia.StringUtil.Format("The 'namedGroups' array contains a null item at index {0}.", i), "namedGroups");
				}
				pririvia.TlsKeyShare groupId = tlsNamedGroup.CreateKeyShare();
				if (System.Linq.Enumerable.Contains(array, groupId))
				{
					throw new System.ArgumentException(pririvia.StringUtil.Format("Duplicate named group '{0}'.", tlsNamedGroup.Name), "namedGroups");
				}
				array[i] = groupId;
			}
			CheckNotInUse();
			// The lock makes the swap atomic with respect to GetCurrentConfig, which reads and may
			// rebuild the same field under syncRoot.
			lock (syncRoot)
			{
				// The new config is marked non-default and keeps the current revision, so a later
				// configuration change re-derives availability from this caller list instead of
				// restoring the built-in default.
				namedGroupConfig = new MiscellaneousParameters((pririvia.ArraySlice<TlsNamedGroup>)namedGroups, (pririvia.ArraySlice<pririvia.TlsKeyShare>)array, false, namedGroupConfig.ConfigVersion);
			}
		}

		/// <summary>
		/// Gets TLS 1.3 signature schemes order.
		/// </summary>
		/// <returns>Collection of signature schemes.</returns>
		public System.Collections.Generic.IEnumerable<TlsSignatureScheme> GetSignatureSchemes()
		{
			// Reading may trigger a refresh of the signature-scheme config through
			// GetCurrentConfig.
			return GetSignatureSchemeConfig().iajzf.Clone();
		}

		/// <summary>
		/// Sets TLS 1.3 signature schemes order.
		/// </summary>
		/// <param name="signatureSchemes">Ordered list of signature schemes.</param>
		/// <exception cref="T:System.ArgumentException"><paramref name="signatureSchemes" /> contains duplicate values.</exception>
		public void SetSignatureSchemes(params TlsSignatureScheme[] signatureSchemes)
		{
			if (signatureSchemes == null)
			{
				throw new System.ArgumentNullException("signatureSchemes");
			}
			for (int i = 0; i < signatureSchemes.Length; i++)
			{
				TlsSignatureScheme tlsSignatureScheme = signatureSchemes[i];
				if (tlsSignatureScheme == null)
				{
					throw new System.ArgumentException(pririvia.StringUtil.Format("The 'signatureSchemes' array contains a null item at index {0}.", i), "signatureSchemes");
				}
				// Duplicates are found by scanning only the entries before i, with the same prefix
				// approach as SetPskKeyExchangeModes.
				if (i > 0 && pririvia.ArrayUtil.AsMemory(signatureSchemes, 0, i).bofex(tlsSignatureScheme))
				{
					throw new System.ArgumentException(pririvia.StringUtil.Format("Duplicate signature scheme '{0}'.", tlsSignatureScheme), "signatureSchemes");
				}
			}
			CheckNotInUse();
			lock (syncRoot)
			{
				// Marked non-default and given the current revision; the ideoz constructor derives
				// the TLS 1.3 ids and the TLS 1.2 lookup from this list.
				signatureSchemeConfig = new ideoz((pririvia.ArraySlice<TlsSignatureScheme>)signatureSchemes, false, signatureSchemeConfig.vpmqe);
			}
		}

		/// <summary>
		/// Internal access to the named-group config, refreshed first when the crypto configuration
		/// reports a change.
		/// </summary>
		internal MiscellaneousParameters cnunh()
		{
			return GetNamedGroupConfig();
		}

		/// <summary>
		/// Replaces the named-group config wholesale under syncRoot; if its revision is stale, the
		/// next GetCurrentConfig still refreshes it.
		/// </summary>
		internal void SetMiscData(MiscellaneousParameters config)
		{
			lock (syncRoot)
			{
				namedGroupConfig = config;
			}
		}

		/// <summary>
		/// Returns the configured handshake PSK modes, or psk_dhe_ke alone when zcvrk is set.
		/// </summary>
		internal pririvia.OneOrMany<Rebex.Net.Tls13.HandshakeProtocol.Extensions.PskKeyExchangeMode> vkayu()
		{
			if (!zcvrk)
			{
				return pskModeConfig.tpkec;
			}
			return Rebex.Net.Tls13.HandshakeProtocol.Extensions.PskKeyExchangeMode.psk_dhe_ke;
		}

		/// <summary>
		/// Internal access to the signature-scheme config, refreshed first if the crypto
		/// configuration has changed.
		/// </summary>
		internal ideoz txdpo()
		{
			return GetSignatureSchemeConfig();
		}

		internal Rebex.Security.Certificates.SignatureHashAlgorithm xjaxm
		{
			get
			{
				return signatureHashAlgorithm;
			}
			set
			{
				CheckNotInUse();
				signatureHashAlgorithm = value;
			}
		}

		/// <summary>
		/// Gets the preferred cipher suites in preferential order.
		/// </summary>
		/// <returns>Enumeration of preferred cipher suites.</returns>
		public System.Collections.Generic.ICollection<TlsCipherSuite> GetPreferredSuites()
		{
			// Returns a copy, so edits to the returned collection do not change the preferred
			// order used here.
			return (TlsCipherSuite[])preferredSuites.Clone();
		}

		/// <summary>
		/// Sets the preferred cipher suites in preferential order.
		/// </summary>
		/// <param name="suites">Array of preferred cipher suites.</param>
		public void SetPreferredSuites(params TlsCipherSuite[] suites)
		{
			if (suites == null)
			{
				throw new System.ArgumentNullException("suites");
			}
			CheckNotInUse();
			// The caller's array is cloned, so changing it afterwards has no effect on this
			// instance.
			preferredSuites = (TlsCipherSuite[])suites.Clone();
		}

		/// <summary>
		/// Expected common name (CN) of server certificate.
		/// </summary>
		public string CommonName
		{
			get
			{
				return commonName;
			}
			set
			{
				CheckNotInUse();
				commonName = value;
			}
		}

		/// <summary>
		/// Delegate to verify server-sent certificate.
		/// May be <c>null</c> to use the default certificate verification.
		/// </summary>
		public ICertificateVerifier CertificateVerifier
		{
			get
			{
				return certificateVerifier;
			}
			set
			{
				CheckNotInUse();
				if (value == null)
				{
					// Null is replaced with CertificateVerifier.Default instead of being stored.
					value = Rebex.Net.CertificateVerifier.Default;
				}
				certificateVerifier = value;
			}
		}

		internal pririvia.ypqje ClientHelloHandler
		{
			get
			{
				// Lazily assigns the shared jszqy.zfnra handler on first read; Clone and ohvrl
				// treat that handler as "no custom handler".
				return clientHelloHandler ?? (clientHelloHandler = pririvia.jszqy.zfnra);
			}
			set
			{
				CheckNotInUse();
				clientHelloHandler = value;
			}
		}

		/// <summary>
		/// The size to which the ClientHello message will be padded to.
		/// </summary>
		internal int kplyx
		{
			get
			{
				return minimumClientHelloSize;
			}
			set
			{
				minimumClientHelloSize = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to send a TLS status_request extension in the Client Hello.
		/// Default value is <see langword="true" />.
		/// </summary>
		public bool SendOcspStatusRequest
		{
			get
			{
				return sendOcspStatusRequest;
			}
			set
			{
				CheckNotInUse();
				sendOcspStatusRequest = value;
			}
		}

		/// <summary>
		/// Certificate to use. Valid and non-empty certificate have to be set if running in server mode.
		/// </summary>
		public Rebex.Security.Certificates.CertificateChain Certificate
		{
			get
			{
				// The field is read once into a local, and an empty or null list reads as null;
				// only the first chain is exposed here, while uigsw exposes them all.
				Rebex.Security.Certificates.CertificateChain[] array = certificates;
				if (array == null || array.Length == 0)
				{
					return null;
				}
				return array[0];
			}
			set
			{
				CheckNotInUse();
				if (value == null)
				{
					// Clearing stores the shared empty array rather than null.
					certificates = akzxk;
				}
				else
				{
					// Setting one chain replaces any list previously assigned through uigsw.
					certificates = new Rebex.Security.Certificates.CertificateChain[1] { value };
				}
			}
		}

		internal Rebex.Security.Certificates.CertificateChain[] uigsw
		{
			get
			{
				// A null list is replaced by the shared empty array on first read.
				return certificates ?? (certificates = akzxk);
			}
			set
			{
				CheckNotInUse();
				certificates = value;
			}
		}

		/// <summary>
		/// Delegate to be called when client certificate is asked by the server.
		/// </summary>
		public ICertificateRequestHandler CertificateRequestHandler
		{
			get
			{
				return certificateRequestHandler;
			}
			set
			{
				CheckNotInUse();
				if (value == null)
				{
					// Null is replaced with CertificateRequestHandler.NoCertificate.
					value = Rebex.Net.CertificateRequestHandler.NoCertificate;
				}
				certificateRequestHandler = value;
			}
		}

		/// <summary>
		/// ID of a session to resume.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.Obsolete("SessionID property has been deprecated and will be removed. Use the Session property instead.", true)]
		public string SessionID
		{
			get
			{
				return sessionId;
			}
			set
			{
				CheckNotInUse();
				if (value == null)
				{
					sessionId = null;
				}
				else
				{
					sessionId = value;
				}
			}
		}

		/// <summary>
		/// Session to resume.
		/// </summary>
		public TlsSession Session
		{
			get
			{
				// An explicit session takes precedence; otherwise a stored session id is looked up
				// through TlsSession.Find on each read, and with neither set the result is null.
				if (session != null)
				{
					return session;
				}
				if (sessionId != null)
				{
					return TlsSession.Find(sessionId);
				}
				return null;
			}
			set
			{
				CheckNotInUse();
				if (value == null)
				{
					session = null;
				}
				else
				{
					session = value;
				}
			}
		}

		/// <summary>
		/// List of X.509 distinguished names used to describe wanted client certificate issuers when server requests client authentication using
		/// a client certificate. Optional.
		/// </summary>
		public Rebex.Security.Certificates.DistinguishedName[] AcceptableAuthorities
		{
			get
			{
				return acceptableAuthorities;
			}
			set
			{
				CheckNotInUse();
				acceptableAuthorities = value;
			}
		}

		internal Rebex.Security.Certificates.DistinguishedName[] qjmgo()
		{
			// Never returns null: with no authorities set, the shared empty array is returned.
			return acceptableAuthorities ?? rbtjb;
		}

		/// <summary>
		/// Specifies the TLS Server Certificate Policy.
		/// </summary>
		public TlsCertificatePolicy CertificatePolicy
		{
			get
			{
				return certificatePolicy;
			}
			set
			{
				CheckNotInUse();
				certificatePolicy = value;
			}
		}

		/// <summary>
		/// Specifies Diffie-Hellman parameters to be used for temporary (ephemeral) Diffie-Hellman keys.
		/// </summary>
		public Rebex.Security.Cryptography.DiffieHellmanParameters EphemeralDiffieHellmanParameters
		{
			get
			{
				return ephemeralDhParameters;
			}
			set
			{
				CheckNotInUse();
				ephemeralDhParameters = value;
			}
		}

		/// <summary>
		/// Gets or sets the minimum size of ephemeral Diffie-Hellman key that will be used by the client. The default is 1024 bits.
		/// </summary>
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		/// The value of <paramref name="value" /> is less than 512.
		/// -or-
		/// The value of <paramref name="value" /> is greater than 16384.
		/// </exception>
		public int MinimumDiffieHellmanKeySize
		{
			get
			{
				return minimumDhKeySize;
			}
			set
			{
				// Accepts only 512 to 16384 inclusive; 511 or 16385 throw
				// ArgumentOutOfRangeException and keep the old value.
				if (value < 512 || value > 16384)
				{
					throw pririvia.ExceptionHelper.InternalAddArgumentOutOfRangeExceptionWithMessageAndParamName("value", value, "Unsupported key size.");
				}
				minimumDhKeySize = value;
			}
		}

		/// <summary>
		/// Specifies the temporary (ephemeral) RSA key parameters.
		/// </summary>
		public System.Security.Cryptography.RSAParameters TemporaryRSAParameters
		{
			get
			{
				return temporaryRsaParameters;
			}
			set
			{
				CheckNotInUse();
				temporaryRsaParameters = value;
			}
		}

		/// <summary>
		/// Sets the list of application-layer protocols (ALPN) the client requests from the server.
		/// </summary>
		/// <param name="value">An array containing the protocols determined by the socket owner. They are sorted in client preference order.</param>
		public void SetApplicationLayerProtocols(params string[] value)
		{
			CheckNotInUse();
			// Null becomes the shared empty list; anything else is copied so later changes to the
			// caller's array are not seen.
			applicationLayerProtocols = ((value == null) ? wmjsi : ((string[])value.Clone()));
		}

		/// <summary>
		/// Gets an array containing the list of application-layer protocols (ALPN) the client requests from the server.
		/// </summary>
		/// <returns>An array containing the protocols determined by the socket owner. They are sorted in client preference order.</returns>
		public string[] GetApplicationLayerProtocols()
		{
			// Returns the shared empty list when nothing is set, otherwise a copy.
			return (applicationLayerProtocols.Length == 0) ? wmjsi : ((string[])applicationLayerProtocols.Clone());
		}

		internal bool khybu
		{
			get
			{
				return tls13Enabled;
			}
			set
			{
				tls13Enabled = value;
			}
		}

		internal bool zcvrk
		{
			get
			{
				return pskDheOnly;
			}
			set
			{
				pskDheOnly = value;
			}
		}

		internal TlsVersion[] gtjfu
		{
			get
			{
				return supportedVersionOrder;
			}
			set
			{
				// Stores a copy of the sequence, or null to clear the order.
				supportedVersionOrder = ((value == null) ? null : System.Linq.Enumerable.ToArray(value));
			}
		}

		internal bool vizuc
		{
			get
			{
				return featureFlag;
			}
			set
			{
				CheckNotInUse();
				featureFlag = value;
			}
		}

		/// <summary>
		/// Extended master secret is used unless DisableExtendedMasterSecret is set in Options, and
		/// then only if AsymmetricKeyAlgorithm.hxnjs returns true.
		/// </summary>
		internal bool ueqpr()
		{
			if ((options & TlsOptions.DisableExtendedMasterSecret) != 0)
			{
				return false;
			}
			return Rebex.Security.Cryptography.AsymmetricKeyAlgorithm.hxnjs();
		}

		/// <summary>
		/// Decides whether an ECDH curve may be used with the given protocol by applying four
		/// checks in order and returning false at the first that fails.
		/// </summary>
		internal bool rgjwg(pririvia.NamedCurve curveId, TlsProtocol protocol)
		{
			// In FIPS-only mode the unsigned subtraction keeps only curve ids 23, 24 and 25: id 22
			// wraps to a huge value and id 26 gives 3, and both are rejected.
			if (Rebex.Security.Cryptography.CryptoHelper.UseFipsAlgorithmsOnly && (uint)((int)curveId - 23) > 2u)
			{
				return false;
			}
			if (!pririvia.HelloExtensions.GetCurveInfo(curveId, out var curve, out var curveName, out var _, out var _))
			{
				return false;
			}
			// The curve's flag must lie entirely within AllowedCurves; for example, with
			// AllowedCurves set to NistP256 | NistP384, a NistP521 curve gives 0 after masking,
			// which differs from the curve, so it is refused.
			if ((curve & AllowedCurves) != curve)
			{
				return false;
			}
			return pririvia.HelloExtensions.IsEcdhCurveSupported(protocol, curveName);
		}

		/// <summary>
		/// True when any requested version bit survives jaokh; for example, requesting TLS13 while
		/// Version excludes TLS 1.3 returns false.
		/// </summary>
		internal bool lgcjn(TlsVersion requested)
		{
			return (jaokh() & requested) != 0;
		}

		/// <summary>
		/// Decides whether TLS 1.3 should be offered. With khybu off it never is; when Version is
		/// exactly TLS13 the answer is true without checking groups or schemes; otherwise TLS 1.3
		/// must be an effective version and there must be at least one available named group and at
		/// least one TLS 1.3 signature scheme id.
		/// </summary>
		internal bool rqgad()
		{
			if (!khybu)
			{
				return false;
			}
			if (version == TlsVersion.TLS13)
			{
				return true;
			}
			if (!lgcjn(TlsVersion.TLS13))
			{
				return false;
			}
			// Each of these two calls takes syncRoot and may rebuild its config before the
			// emptiness check.
			if (cnunh().siasy.IsEmpty)
			{
				return false;
			}
			if (txdpo().uoohq.IsEmpty)
			{
				return false;
			}
			return true;
		}

		private TlsVersion version = TlsVersion.Any;

		private TlsConnectionEnd entity = TlsConnectionEnd.Client;

		private TlsCipherSuite allowedSuites = TlsCipherSuite.RSA_WITH_AES_128_CBC_SHA
			| TlsCipherSuite.RSA_WITH_AES_256_CBC_SHA
			| TlsCipherSuite.DHE_RSA_WITH_AES_128_CBC_SHA
			| TlsCipherSuite.DHE_RSA_WITH_AES_256_CBC_SHA
			| TlsCipherSuite.RSA_WITH_AES_128_CBC_SHA256
			| TlsCipherSuite.RSA_WITH_AES_256_CBC_SHA256
			| TlsCipherSuite.DHE_RSA_WITH_AES_128_CBC_SHA256
			| TlsCipherSuite.DHE_RSA_WITH_AES_256_CBC_SHA256
			| TlsCipherSuite.ECDHE_RSA_WITH_AES_128_CBC_SHA
			| TlsCipherSuite.ECDHE_RSA_WITH_AES_256_CBC_SHA
			| TlsCipherSuite.ECDHE_RSA_WITH_AES_128_CBC_SHA256
			| TlsCipherSuite.ECDHE_RSA_WITH_AES_256_CBC_SHA384
			| TlsCipherSuite.ECDHE_ECDSA_WITH_AES_128_CBC_SHA256
			| TlsCipherSuite.ECDHE_ECDSA_WITH_AES_256_CBC_SHA384
			| TlsCipherSuite.RSA_WITH_AES_128_GCM_SHA256
			| TlsCipherSuite.RSA_WITH_AES_256_GCM_SHA384
			| TlsCipherSuite.DHE_RSA_WITH_AES_128_GCM_SHA256
			| TlsCipherSuite.DHE_RSA_WITH_AES_256_GCM_SHA384
			| TlsCipherSuite.ECDHE_ECDSA_WITH_AES_128_GCM_SHA256
			| TlsCipherSuite.ECDHE_ECDSA_WITH_AES_256_GCM_SHA384
			| TlsCipherSuite.ECDHE_RSA_WITH_AES_128_GCM_SHA256
			| TlsCipherSuite.ECDHE_RSA_WITH_AES_256_GCM_SHA384;

		private Rebex.Security.Certificates.SignatureHashAlgorithm signatureHashAlgorithm = Rebex.Security.Certificates.SignatureHashAlgorithm.SHA256;

		private TlsCipherSuite[] preferredSuites = new TlsCipherSuite[0];

		private ICertificateVerifier certificateVerifier = Rebex.Net.CertificateVerifier.Default;

		private ICertificateRequestHandler certificateRequestHandler = Rebex.Net.CertificateRequestHandler.NoCertificate;

		private int minimumDhKeySize = 1024;

		private readonly object syncRoot = new object();

		private bool sendOcspStatusRequest = true;

		private string[] applicationLayerProtocols = wmjsi;

		private bool featureFlag = true;

		/// <summary>
		/// Creates new parameters.
		/// </summary>
		public TlsParameters()
		{
			// New instances share the static default arrays and configs, which is safe because
			// setters replace references instead of mutating them.
			cipherSuites = defaultCipherSuites;
			cipherSuiteIds = defaultCipherSuiteIds;
			symmetricCipherSuites = defaultSymmetricCipherSuites;
			signatureSchemeConfig = defaultSignatureSchemeConfig;
			allowedCurves = TlsEllipticCurve.NistP256 | TlsEllipticCurve.NistP384 | TlsEllipticCurve.NistP521 | TlsEllipticCurve.Curve25519;
			ytyhn = true;
			// Uses the static default as it stands at construction, so changing the ClientHello
			// size option affects only instances created later.
			kplyx = defaultMinimumClientHelloSize;
			pskModeConfig = defaultPskModeConfig;
			namedGroupConfig = defaultNamedGroupConfig;
			// Goes through the yduqd setter, which clamps negatives; isInUse is still false at
			// this point, so the in-use check passes.
			yduqd = DefaultCount;
		}

		static TlsParameters()
		{
			InitializeCipherSuites();
			InitializePskModes();
			// Revision -1 tags the empty default configs; GetCurrentConfig rebuilds them through
			// the refresh methods once CryptoHelper.CheckConfigurationChanged reports a change for
			// that revision.
			int revision = -1;
			defaultNamedGroupConfig = new MiscellaneousParameters(pririvia.ArraySlice<TlsNamedGroup>.Empty, pririvia.ArraySlice<pririvia.TlsKeyShare>.Empty, true, revision);
			defaultSignatureSchemeConfig = new ideoz(pririvia.ArraySlice<TlsSignatureScheme>.Empty, true, revision);
		}

		/// <summary>
		/// Sets a named option. The casts throw InvalidCastException when the value has the wrong
		/// type, and an unknown name throws InvalidOperationException.
		/// </summary>
		void pririvia.mgklr.lhgom(string name, object value)
		{
			switch (name)
			{
			case TaskBasedCoreOption:
				// Writes a static flag, so the change applies process-wide rather than to this
				// instance.
				pririvia.caubj.bleeq = (bool)value;
				break;
			case ucvki:
				gtjfu = (TlsVersion[])value;
				break;
			case AsyncOperationResultOption:
				pririvia.caubj.wiadw = (bool)value;
				break;
			case SimpleDataFlowChannelOption:
				pririvia.caubj.lfihq = (bool)value;
				break;
			case ClientHelloMinSizeOption:
				// Values below -1 are raised to -1; for example -5 is stored as -1 and 600 stays
				// 600. Existing instances keep their own kplyx.
				defaultMinimumClientHelloSize = System.Math.Max(-1, (int)value);
				break;
			default:
				throw new System.InvalidOperationException("Unsupported option.");
			}
		}

		/// <summary>
		/// Reads a named option; unlike lhgom, an unknown name does not throw but returns
		/// pririvia.dwlpx.qhbru.
		/// </summary>
		object pririvia.mgklr.ihjcm(string name)
		{
			switch (name)
			{
			case TaskBasedCoreOption:
				return pririvia.caubj.bleeq;
			case ucvki:
				if (gtjfu == null)
				{
					return null;
				}
				// Returns a copy, so callers cannot change the stored version order.
				return System.Linq.Enumerable.ToArray(gtjfu);
			case AsyncOperationResultOption:
				return pririvia.caubj.wiadw;
			case SimpleDataFlowChannelOption:
				return pririvia.caubj.lfihq;
			case ClientHelloMinSizeOption:
				return defaultMinimumClientHelloSize;
			default:
				return pririvia.dwlpx.qhbru;
			}
		}

		/// <summary>
		/// For a server, checks that every configured chain with a leaf certificate has a private
		/// key; null chains and chains without a leaf are skipped here.
		/// </summary>
		internal void jbpvy()
		{
			if (Entity != TlsConnectionEnd.Server || certificates == null)
			{
				return;
			}
			Rebex.Security.Certificates.CertificateChain[] array = certificates;
			foreach (Rebex.Security.Certificates.CertificateChain certificateChain in array)
			{
				if (certificateChain != null && certificateChain.LeafCertificate != null && !certificateChain.LeafCertificate.HasPrivateKey())
				{
					throw new TlsException(pririvia.tcpcj.Fatal, pririvia.TlsAlertDescription.HandshakeFailure, "Specified server certificate has no associated private key.");
				}
			}
		}

		/// <summary>
		/// Validates the given chains only when acting as a server, turning any problem into a
		/// fatal HandshakeFailure TlsException.
		/// </summary>
		internal void mkglt(pririvia.ArraySlice<Rebex.Security.Certificates.CertificateChain> chains)
		{
			if (Entity == TlsConnectionEnd.Server)
			{
				lthtu(chains, message => new TlsException(pririvia.tcpcj.Fatal, pririvia.TlsAlertDescription.HandshakeFailure, message));
			}
		}

		/// <summary>
		/// Static validation shared by callers that choose their own exception type through
		/// createException. The checks run in this order and the first failure throws: empty list,
		/// null chain, null certificate inside a chain, missing leaf, the FIPS-only key algorithm
		/// rule, and a missing private key.
		/// </summary>
		internal static void lthtu(pririvia.ArraySlice<Rebex.Security.Certificates.CertificateChain> chains, System.Func<string, System.Exception> createException)
		{
			if (chains.IsEmpty)
			{
				throw createException("Server certificate was not specified.");
			}
			for (int i = 0; i < chains.Count; i++)
			{
				Rebex.Security.Certificates.CertificateChain certificateChain = chains[i];
				if (certificateChain == null)
				{
					throw createException(pririvia.StringUtil.Format("Server certificate at index {0} is null.", i));
				}
				// Scans every certificate in the chain, not just the leaf.
				if (System.Linq.Enumerable.Any<Rebex.Security.Certificates.Certificate>(certificateChain, certificate => certificate == null))
				{
					throw createException(pririvia.StringUtil.Format("Server certificate at index {0} is invalid.", i));
				}
				Rebex.Security.Certificates.Certificate leafCertificate = certificateChain.LeafCertificate;
				if (leafCertificate == null)
				{
					throw createException(pririvia.StringUtil.Format("Server certificate is missing from chain.", i));
				}
				// In FIPS-only mode RSA leaves pass, ECDSA leaves need a curve accepted by
				// HelloExtensions.HasSupportedCurve, and any other key algorithm is rejected.
				if (Rebex.Security.Cryptography.CryptoHelper.UseFipsAlgorithmsOnly)
				{
					switch (leafCertificate.KeyAlgorithm)
					{
					case Rebex.Security.Certificates.KeyAlgorithm.ECDsa:
						if (!pririvia.HelloExtensions.HasSupportedCurve(leafCertificate))
						{
							throw createException(pririvia.StringUtil.Format("Server certificate at index {0} uses ECDSA algorithm with {1} curve which is not allowed in FIPS-only mode.", i, leafCertificate.cdudn()));
						}
						break;
					case Rebex.Security.Certificates.KeyAlgorithm.RSA:
						break;
					default:
						throw createException(pririvia.StringUtil.Format("Server certificate at index {0} uses {1} algorithm which is not allowed in FIPS-only mode.", i, leafCertificate.KeyAlgorithm));
					}
				}
				if (!leafCertificate.HasPrivateKey())
				{
					throw createException(pririvia.StringUtil.Format("Server certificate at index {0} has no associated private key.", i));
				}
			}
		}

		/// <summary>
		/// Lets the ClientHello handler fill in the server's response data. When no custom handler
		/// is set, or the shared default one is, thzvt is copied to quxhz directly instead of
		/// calling the handler.
		/// </summary>
		internal void ohvrl(pririvia.kdwpx clientHelloInfo)
		{
			if (clientHelloInfo == null)
			{
				throw new System.ArgumentNullException("clientHelloInfo");
			}
			if (clientHelloHandler == null || clientHelloHandler == pririvia.jszqy.zfnra)
			{
				clientHelloInfo.quxhz = clientHelloInfo.thzvt;
			}
			else
			{
				ClientHelloHandler.iayst(clientHelloInfo);
			}
		}

		/// <summary>
		/// Gets or sets the chain of (intermediate) certificates to be sent along with the server's end-entity (leaf) certificate.
		/// </summary>
		public TlsCertificateChainMode CertificateChainMode
		{
			get
			{
				return certificateChainMode;
			}
			set
			{
				// Each mode maps to a fixed chain-builder instance; an undefined value throws
				// before anything is stored, so both fields keep their previous values.
				switch (value)
				{
				case TlsCertificateChainMode.WithoutRoot:
					chainBuilder = pririvia.nsrvw.fhpwz;
					break;
				case TlsCertificateChainMode.LeafOnly:
					chainBuilder = pririvia.nsrvw.wmmao;
					break;
				case TlsCertificateChainMode.SuppliedChain:
					chainBuilder = pririvia.nsrvw.klagi;
					break;
				default:
					throw pririvia.ExceptionHelper.InternalAddArgumentOutOfRangeExceptionWithMessageAndParamName("value", value, "Argument is out of range of valid values.");
				}
				certificateChainMode = value;
			}
		}

		/// <summary>
		/// Returns null until CertificateChainMode is assigned at least once, since chainBuilder
		/// has no initial value.
		/// </summary>
		internal pririvia.nsrvw qulqu => chainBuilder;

		internal pririvia.dswky sorbe
		{
			get
			{
				return sessionCache;
			}
			set
			{
				sessionCache = value;
			}
		}

		/// <summary>
		/// Returns the session cache to use: null when DoNotCacheSessions is set, otherwise the
		/// instance cache, or the shared default when none is set.
		/// </summary>
		internal pririvia.dswky xvvdf()
		{
			if ((options & TlsOptions.DoNotCacheSessions) != 0)
			{
				return null;
			}
			return sorbe ?? pririvia.DefaultSessionCache.Default;
		}

		/// <summary>
		/// Builds the default TLS 1.3 suites, AES-128-GCM then AES-256-GCM, together with their
		/// wire ids and public wrappers in the same order.
		/// </summary>
		private static void InitializeCipherSuites()
		{
			defaultCipherSuites = new Rebex.Net.Tls13.StandardCipherSuite[2]
			{
				TlsSymmetricCipherSuite.TLS_AES_128_GCM_SHA256.vhdke().GetValue(),
				TlsSymmetricCipherSuite.TLS_AES_256_GCM_SHA384.vhdke().GetValue()
			};
			defaultCipherSuiteIds = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(defaultCipherSuites, cipherSuiteToId));
			// Public wrappers are recreated from each suite's enum name.
			defaultSymmetricCipherSuites = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(defaultCipherSuites, suite => new TlsSymmetricCipherSuite(suite.ToString())));
		}

		/// <summary>
		/// Builds the default named-group order from the groups the platform supports. Without the
		/// required key pairs the config is empty; otherwise at most three groups are chosen.
		/// </summary>
		private static MiscellaneousParameters CreateDefaultNamedGroupConfig(MiscellaneousParameters previous, int revision)
		{
			MiscellaneousParameters config;
			if (!TlsNamedGroup.RequiredKeyPairsExist())
			{
				config = new MiscellaneousParameters(pririvia.ArraySlice<TlsNamedGroup>.Empty, pririvia.ArraySlice<pririvia.TlsKeyShare>.Empty, true, revision);
			}
			else
			{
				TlsNamedGroup[] array = new TlsNamedGroup[3];
				int num = 0;
				// With X25519 available the order is X25519, P-256, P-384, and P-521 is not added;
				// without it the order is P-256, P-384, P-521, each included only when available.
				if (TlsNamedGroup.X25519.IsAvailable)
				{
					array[num++] = TlsNamedGroup.X25519;
					if (TlsNamedGroup.Secp256r1.IsAvailable)
					{
						array[num++] = TlsNamedGroup.Secp256r1;
					}
					if (TlsNamedGroup.Secp384r1.IsAvailable)
					{
						array[num++] = new TlsNamedGroup(TlsNamedGroup.Secp384r1.Name, false);
					}
				}
				else
				{
					if (TlsNamedGroup.Secp256r1.IsAvailable)
					{
						array[num++] = TlsNamedGroup.Secp256r1;
					}
					if (TlsNamedGroup.Secp384r1.IsAvailable)
					{
						array[num++] = new TlsNamedGroup(TlsNamedGroup.Secp384r1.Name, false);
					}
					if (TlsNamedGroup.Secp521r1.IsAvailable)
					{
						array[num++] = new TlsNamedGroup(TlsNamedGroup.Secp521r1.Name, false);
					}
				}
				// Trims the unused slots; for example, with X25519 and P-521 unavailable and P-256
				// and P-384 available, num is 2 and the list becomes [P-256, P-384].
				System.Array.Resize(ref array, num);
				pririvia.TlsKeyShare[] ids = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(pririvia.ArrayUtil.AsMemory(array, 0, num), group => group.CreateKeyShare()));
				config = new MiscellaneousParameters(array, ids, true, revision);
			}
			// Publishes to the static default only if it still holds the config this refresh
			// started from, so a newer default written by another instance is not overwritten; the
			// new config is returned either way.
			System.Threading.Interlocked.CompareExchange(ref defaultNamedGroupConfig, config, previous);
			return config;
		}

		private static void InitializePskModes()
		{
			// The default allows only the psk_dhe_ke mode.
			defaultPskModeConfig = new enrvr(new[] { Rebex.Net.Tls13.HandshakeProtocol.Extensions.PskKeyExchangeMode.psk_dhe_ke }, new[] { TlsPskKeyExchangeMode.Psk_dhe_ke });
		}

		/// <summary>
		/// Builds the default signature-scheme order, ECDSA and RSA-PSS first and legacy SHA-1 and
		/// DSA schemes near the end; the ideoz constructor keeps only those available in TLS 1.3
		/// for the TLS 1.3 id list.
		/// </summary>
		private static ideoz CreateDefaultSignatureSchemeConfig(ideoz previous, int revision)
		{
			ideoz config = new ideoz(new TlsSignatureScheme[18]
			{
				TlsSignatureScheme.Ecdsa_secp256r1_sha256,
				TlsSignatureScheme.Ecdsa_secp384r1_sha384,
				TlsSignatureScheme.Ecdsa_secp521r1_sha512,
				TlsSignatureScheme.Rsa_pss_rsae_sha256,
				TlsSignatureScheme.Rsa_pss_rsae_sha384,
				TlsSignatureScheme.Rsa_pss_rsae_sha512,
				TlsSignatureScheme.Ecdsa_brainpoolP256r1tls13_sha256,
				TlsSignatureScheme.Ecdsa_brainpoolP384r1tls13_sha384,
				TlsSignatureScheme.Ecdsa_brainpoolP512r1tls13_sha512,
				TlsSignatureScheme.Rsa_pkcs1_sha256,
				TlsSignatureScheme.Rsa_pkcs1_sha384,
				TlsSignatureScheme.Rsa_pkcs1_sha512,
				TlsSignatureScheme.Ecdsa_sha1,
				TlsSignatureScheme.Rsa_pkcs1_sha1,
				TlsSignatureScheme.Dsa_sha1,
				TlsSignatureScheme.Mldsa44,
				TlsSignatureScheme.Mldsa65,
				TlsSignatureScheme.Mldsa87
			}, true, revision);
			// Published with the same compare-and-swap rule as the named-group default.
			System.Threading.Interlocked.CompareExchange(ref defaultSignatureSchemeConfig, config, previous);
			return config;
		}

		private MiscellaneousParameters GetNamedGroupConfig()
		{
			return GetCurrentConfig().rjbto;
		}

		/// <summary>
		/// Returns a consistent snapshot of both configs. Under syncRoot, each config's revision is
		/// passed by reference to CheckConfigurationChanged; when that reports a change, the
		/// updated revision is used to rebuild the config before the pair is returned.
		/// </summary>
		private wmlxa GetCurrentConfig()
		{
			lock (syncRoot)
			{
				MiscellaneousParameters groups = namedGroupConfig;
				int cmp = groups.ConfigVersion;
				if (Rebex.Security.Cryptography.CryptoHelper.CheckConfigurationChanged(ref cmp))
				{
					groups = RefreshNamedGroupConfig(cmp);
				}
				ideoz schemes = signatureSchemeConfig;
				int cmp2 = schemes.vpmqe;
				if (Rebex.Security.Cryptography.CryptoHelper.CheckConfigurationChanged(ref cmp2))
				{
					schemes = RefreshSignatureSchemeConfig(cmp2);
				}
				return new wmlxa(groups, schemes);
			}
		}

		/// <summary>
		/// Refreshes scheme availability and rebuilds the config at the new revision. An empty
		/// default placeholder is replaced by the full default list, while any other config keeps
		/// its scheme list and only has its derived arrays recomputed.
		/// </summary>
		private ideoz RefreshSignatureSchemeConfig(int revision)
		{
			ideoz previous = signatureSchemeConfig;
			TlsSignatureScheme.RefreshAll();
			ideoz result;
			if (previous.iajzf.IsEmpty && previous.uityq)
			{
				result = CreateDefaultSignatureSchemeConfig(previous, revision);
			}
			else
			{
				result = previous.phfib(revision);
			}
			// A rebuilt default is also offered to the shared static field, so later instances
			// start from the refreshed default instead of the placeholder.
			if (result.uityq)
			{
				System.Threading.Interlocked.CompareExchange(ref defaultSignatureSchemeConfig, result, previous);
			}
			signatureSchemeConfig = result;
			return result;
		}

		/// <summary>
		/// Reinitialises key pairs and rebuilds the named-group config at the new revision; an
		/// empty default placeholder becomes the real default list, and any other config keeps its
		/// group list and has availability recomputed.
		/// </summary>
		private MiscellaneousParameters RefreshNamedGroupConfig(int revision)
		{
			MiscellaneousParameters previous = namedGroupConfig;
			TlsNamedGroup.InitializeKeyPairs();
			MiscellaneousParameters result;
			if (previous.gkvzz && previous.vzxto.IsEmpty)
			{
				result = namedGroupConfig = CreateDefaultNamedGroupConfig(previous, revision);
			}
			else
			{
				result = namedGroupConfig.csthj(revision);
			}
			// A rebuilt default is offered to the static field only if it still holds the config
			// this refresh started from.
			if (result.gkvzz)
			{
				System.Threading.Interlocked.CompareExchange(ref defaultNamedGroupConfig, result, previous);
			}
			namedGroupConfig = result;
			return result;
		}

		private ideoz GetSignatureSchemeConfig()
		{
			return GetCurrentConfig().fkden;
		}

		/// <summary>
		/// Pair of named-group and signature-scheme configs taken together under one lock by
		/// GetCurrentConfig.
		/// </summary>
		internal struct wmlxa
		{
			public ideoz fkden;

			public MiscellaneousParameters rjbto;

			public wmlxa(MiscellaneousParameters namedGroups, ideoz signatureSchemes)
			{
				fkden = signatureSchemes;
				rjbto = namedGroups;
			}
		}

		/// <summary>
		/// TLS 1.3 suites paired with their wire ids; both slices are expected to match index for
		/// index.
		/// </summary>
		internal struct autro
		{
			public pririvia.ArraySlice<Rebex.Net.Tls13.StandardCipherSuite> qdtor;

			public pririvia.ArraySlice<ushort> aeffa;

			public autro(pririvia.ArraySlice<Rebex.Net.Tls13.StandardCipherSuite> suites, pririvia.ArraySlice<ushort> ids)
			{
				qdtor = suites;
				aeffa = ids;
			}
		}

		/// <summary>
		/// Handshake-level PSK modes paired with the public values they came from.
		/// </summary>
		internal struct enrvr
		{
			public pririvia.ArraySlice<Rebex.Net.Tls13.HandshakeProtocol.Extensions.PskKeyExchangeMode> tpkec;

			public pririvia.ArraySlice<TlsPskKeyExchangeMode> immau;

			public enrvr(pririvia.ArraySlice<Rebex.Net.Tls13.HandshakeProtocol.Extensions.PskKeyExchangeMode> modes, pririvia.ArraySlice<TlsPskKeyExchangeMode> publicModes)
			{
				tpkec = modes;
				immau = publicModes;
			}
		}

		/// <summary>
		/// Immutable snapshot of a signature-scheme list, the values derived from it, a default
		/// flag and the configuration revision it was built for.
		/// </summary>
		internal class ideoz
		{
			[pririvia.ommug]
			public pririvia.ArraySlice<TlsSignatureScheme> iajzf;

			[pririvia.ommug]
			public pririvia.ArraySlice<pririvia.TlsSignatureSchemeID> uoohq;

			[pririvia.ommug]
			public System.Collections.Generic.Dictionary<pririvia.Tls12SignatureAlgorithm, TlsSignatureScheme> ntnhz;

			private bool defaultFlag;

			private int revisionNumber;

			public bool uityq
			{
				get
				{
					return defaultFlag;
				}
				set
				{
					defaultFlag = value;
				}
			}

			public int vpmqe
			{
				get
				{
					return revisionNumber;
				}
				private set
				{
					revisionNumber = value;
				}
			}

			public ideoz(pririvia.ArraySlice<TlsSignatureScheme> schemes, bool isDefault, int revision)
			{
				iajzf = schemes;
				// TLS 1.3 ids come only from schemes whose IsAvailableInTLS13 is true, in list
				// order, so an empty result makes rqgad refuse TLS 1.3.
				uoohq = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Where(iajzf, scheme => scheme.IsAvailableInTLS13), scheme => scheme.Tls13Scheme.GetValue()));
				// Maps each TLS 1.2 algorithm to its scheme; two schemes sharing the same
				// Tls12Algorithm would make ToDictionary throw ArgumentException.
				ntnhz = System.Linq.Enumerable.ToDictionary(System.Linq.Enumerable.Where(schemes, scheme => scheme.Tls12Algorithm.HasValue), scheme => scheme.Tls12Algorithm.GetValue());
				uityq = isDefault;
				vpmqe = revision;
			}

			/// <summary>
			/// Rebuilds with the same list and default flag but a new revision, recomputing the
			/// derived values from current availability.
			/// </summary>
			public ideoz phfib(int revision)
			{
				return new ideoz(iajzf, uityq, revision);
			}
		}

		/// <summary>
		/// Immutable snapshot of a named-group list: every configured group and key share, plus the
		/// subset available now, with a default flag and revision.
		/// </summary>
		internal class MiscellaneousParameters
		{
			[pririvia.ommug]
			private pririvia.ArraySlice<pririvia.TlsKeyShare> allGroupIds;

			[pririvia.ommug]
			private pririvia.ArraySlice<TlsNamedGroup> allGroups;

			[pririvia.ommug]
			private pririvia.ArraySlice<pririvia.TlsKeyShare> availableGroupIds;

			[pririvia.ommug]
			private pririvia.ArraySlice<TlsNamedGroup> availableGroups;

			[pririvia.ommug]
			private pririvia.ArraySlice<pririvia.NamedGroup> availableKeyExchanges;

			private bool defaultFlag;

			private int revisionNumber;

			public bool gkvzz
			{
				get
				{
					return defaultFlag;
				}
				private set
				{
					defaultFlag = value;
				}
			}

			public pririvia.ArraySlice<pririvia.TlsKeyShare> mvyty => availableGroupIds;

			public pririvia.ArraySlice<pririvia.TlsKeyShare> fybfp
			{
				get
				{
					return allGroupIds;
				}
				set
				{
					allGroupIds = value;
				}
			}

			public pririvia.ArraySlice<TlsNamedGroup> vzxto => allGroups;

			public pririvia.ArraySlice<TlsNamedGroup> siasy => availableGroups;

			public pririvia.ArraySlice<pririvia.NamedGroup> mmekt => availableKeyExchanges;

			public int ConfigVersion
			{
				get
				{
					return revisionNumber;
				}
				private set
				{
					revisionNumber = value;
				}
			}

			public MiscellaneousParameters(pririvia.ArraySlice<TlsNamedGroup> groups, pririvia.ArraySlice<pririvia.TlsKeyShare> groupIds, bool isDefault, int revision)
			{
				allGroupIds = groupIds;
				allGroups = groups;
				// Only groups reporting IsAvailable go into the available lists; their key shares
				// and key-exchange values are derived from that subset in the same order.
				availableGroups = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Where(groups, group => group.IsAvailable));
				availableGroupIds = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(availableGroups, group => group.CreateKeyShare()));
				availableKeyExchanges = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(availableGroupIds, id => id.vjadx));
				gkvzz = isDefault;
				ConfigVersion = revision;
			}

			/// <summary>
			/// Rebuilds from the full group list at a new revision, so groups that have since
			/// become available or unavailable are reflected.
			/// </summary>
			public MiscellaneousParameters csthj(int revision)
			{
				return new MiscellaneousParameters(allGroups, allGroupIds, gkvzz, revision);
			}
		}
	}
}
