/*
 * Builds and caches descriptions of SSH key algorithms, resolved from name strings such as
 * "ecdsa-sha2-nistp256", "mlkem768" or a DH, RSA or DSA name that carries a key size. FromName
 * first looks in a shared concurrent cache. On a miss it dispatches on the name's prefix to a
 * builder for that family. Each builder pairs an SshAlgorithmDef with an SshKeyInfoData blob
 * description, an SshKeyDataFactories method and capability flags, then stores the result with
 * GetOrAdd. The cache exists only when BCrypt is supported: otherwise the static constructor
 * leaves it null, and the public factories return null before reading it. Each instance later
 * hands out key data through its stored factory and lazily builds one SequenceProducer from its
 * key algorithm.
 */
namespace HttpLib.Ssh {
	internal sealed class SshKeyInfo {
		/// <summary>
		/// Cache shared by all lookups, keyed by the exact name string passed to FromName. It stays
		/// null until InitializeKeyInfoDictionary runs, which the static constructor does only when
		/// BCrypt is supported. A value can be null when a curve failed its platform support check.
		/// </summary>
		private static System.Collections.Concurrent.ConcurrentDictionary<string, SshKeyInfo> _keyInfos;
		/// <summary>
		/// Set once in the constructor; ProcreateKeyData calls it with this instance as the
		/// argument.
		/// </summary>
		private readonly System.Func<SshKeyInfo, ISshKeyData> _skdFactory;
		/// <summary>
		/// Uses ExecutionAndPublication mode, so concurrent first reads of SequenceProducerRoot run
		/// CreateSequenceProducer once and all readers get the same producer.
		/// </summary>
		private readonly System.Lazy<SequenceProducer> _slLazy;
		private bool _supportsSignature;
		private bool _supportsKeyAgreement;
		private bool _supportsEncryption;
		private bool _supportsKeyEncapsulation;

		static SshKeyInfo()
		{
			// Runs before the first use of the class, so the cache is settled (created or left
			// null) before FromName or FromTraits can read it.
			Initialize();
		}

		/// <summary>
		/// Every builder in this class goes through this constructor; the checks below reject a
		/// null definition, blob description or factory, and an empty capability set.
		/// </summary>
		public SshKeyInfo(
			SshAlgorithmDef complexName,
			SshKeyInfoData keyInfo,
			System.Func<SshKeyInfo, ISshKeyData> algFactory,
			SshAlgorithmCapability bCryptAlgorithmCapability)
		{
			if (complexName == null) {
				throw new System.ArgumentNullException(nameof(complexName));
			}
			if (keyInfo == null) {
				throw new System.ArgumentNullException(nameof(keyInfo));
			}
			if (algFactory == null) {
				throw new System.ArgumentNullException(nameof(algFactory));
			}
			// A zero capability set is rejected outright. Any other value is split bit by bit into
			// the four Supports properties below.
			if (bCryptAlgorithmCapability == 0) {
				throw new System.ArgumentException(nameof(bCryptAlgorithmCapability));
			}

			Name = complexName;
			BlobInfo = keyInfo;
			_skdFactory = algFactory;

			// Each flag is tested on its own. For example, the RSA builder's Signature |
			// Encryption sets SupportsSignature and SupportsEncryption and leaves the other two
			// false.
			SupportsSignature = (bCryptAlgorithmCapability & SshAlgorithmCapability.Signature) != 0;
			SupportsKeyAgreement = (bCryptAlgorithmCapability & SshAlgorithmCapability.KeyAgreement) != 0;
			SupportsEncryption = (bCryptAlgorithmCapability & SshAlgorithmCapability.Encryption) != 0;
			SupportsKeyEncapsulation = (bCryptAlgorithmCapability & SshAlgorithmCapability.KeyEncapsulation) != 0;
			// The producer is not built here. CreateSequenceProducer reads KeyAlgorithm, which
			// goes through Name, so Name must already be assigned above.
			_slLazy = new System.Lazy<SequenceProducer>(CreateSequenceProducer, System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);
		}

		public bool SupportsSignature
		{
			get
			{
				return _supportsSignature;
			}
			private set
			{
				_supportsSignature = value;
			}
		}

		public bool SupportsKeyAgreement {
			get {
				return _supportsKeyAgreement;
			}
			set {
				_supportsKeyAgreement = value;
			}
		}

		public bool SupportsEncryption {
			get {
				return _supportsEncryption;
			}
			set {
				_supportsEncryption = value;
			}
		}

		public bool SupportsKeyEncapsulation
		{
			get
			{
				return _supportsKeyEncapsulation;
			}
			private set
			{
				_supportsKeyEncapsulation = value;
			}
		}

		/// <summary>
		/// Gets the lazily created producer for this algorithm.
		/// </summary>
		public SequenceProducer SequenceProducerRoot
		{
			get
			{
				return _slLazy.Value;
			}
		}

		/// <summary>
		/// Gets the name of this SSH key algorithm according to SSH standard.
		/// </summary>
		public SshAlgorithmDef Name {
			get;
			private set;
		}

		/// <summary>
		/// Gets the <see cref="SshKeyInfoData"/> for this key.
		/// </summary>
		public SshKeyInfoData BlobInfo
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the general key algorithm of this SSH key algorithm.
		/// </summary>
		public PublicKeyAlg KeyAlgorithm {
			get
			{
				// Comes from the shared definition, so every RSA size reports the same
				// PublicKeyAlg.Rsa set in Pack, while each curve has its own value.
				return Name.Common;
			}
		}

		/// <summary>
		/// Gets the identifier for the algorithm of the BCrypt implementation.
		/// </summary>
		public Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId AlgorithmId {
			get
			{
				return Name.AlgorithmId;
			}
		}

		/// <summary>
		/// Public so the cache can be rebuilt later. When BCrypt is unsupported it returns without
		/// touching an existing cache.
		/// </summary>
		public static void Initialize()
		{
			if (!Rebex.Security.Cryptography.CryptoHelper.IsBCryptSupported) {
				return;
			}

			InitializeKeyInfoDictionary();
		}

		/// <summary>
		/// Factory for all variants of the KeyInfo. The variant is chosen according to the modificator.
		/// </summary>
		/// <param name="complexName">An identifier for the algorithm.</param>
		/// <param name="volatileFlag">A marker of a special algorithm variant.</param>
		/// <returns>KeyInfo instance with requested parameters. 
		/// Null if the algorithm is not supported on this platform.</returns>
		public static SshKeyInfo FromName(string complexName, bool volatileFlag = false)
		{
			if (complexName == null) {
				throw new System.ArgumentNullException(nameof(complexName));
			}

			// This check always runs before the cache is read, because _keyInfos is null when the
			// static constructor skipped initialization.
			if (!Rebex.Security.Cryptography.CryptoHelper.IsBCryptSupported) {
				return null;
			}

			// A cached entry wins over the prefix builders, so it is returned even when
			// volatileFlag is true. A stored null counts as a miss here, so that name is built and
			// checked again.
			var existing = DefinedFromName(complexName);
			if (existing != null) {
				return existing;
			}
			// The ecdh-, ecdsa- and mldsa prefixes use the default culture-sensitive,
			// case-sensitive StartsWith; dh, mlkem, rsa and dsa ignore case. For example,
			// "ecdsa-sha2-nistp384" goes to ConstructEcdsaName, which produces the Nist384
			// definition with a 384-bit ECC blob and caches it under that name.
			if (complexName.StartsWith("ecdh-")) {
				return CreateEcdh(complexName, volatileFlag);
			}

			if (complexName.StartsWith("ecdsa-")) {
				return ConstructEcdsaName(complexName, volatileFlag);
			}

			if (complexName.StartsWith("mldsa")) {
				return ConstructMldsa(complexName);
			}

			// DH, RSA and DSA names are parsed into a key size by SshKeyInfoData.FromName inside
			// their builders.
			if (complexName.StartsWith("dh", System.StringComparison.OrdinalIgnoreCase)) {
				return GetDh(complexName);
			}

			// The prefix test ignores case, but SynthesizeMlKem then needs the exact lowercase
			// name, so "MLKEM768" ends up as null.
			if (complexName.StartsWith("mlkem", System.StringComparison.OrdinalIgnoreCase)) {
				return SynthesizeMlKem(complexName);
			}

			if (complexName.StartsWith("rsa", System.StringComparison.OrdinalIgnoreCase)) {
				return DeriveRsa(complexName);
			}

			if (complexName.StartsWith("dsa", System.StringComparison.OrdinalIgnoreCase)) {
				return CalculateDsa(complexName);
			}

			// Unknown prefixes return null and add nothing to the cache.
			return null;
		}

		/// <summary>
		/// Alternative factory for KeyInfo. The variability is not considered
		/// </summary>
		/// <param name="bCryptAlgorithmTraits"></param>
		public static SshKeyInfo FromTraits(BCryptAlgorithmTraits bCryptAlgorithmTraits)
		{
			if (bCryptAlgorithmTraits == null) {
				throw new System.ArgumentNullException(nameof(bCryptAlgorithmTraits));
			}

			// The traits are validated before the BCrypt check, so invalid traits throw even on a
			// platform where the result would otherwise be null.
			if (bCryptAlgorithmTraits.IsUnsupported()) {
				throw new System.ArgumentException(nameof(bCryptAlgorithmTraits));
			}

			if (!Rebex.Security.Cryptography.CryptoHelper.IsBCryptSupported) {
				return null;
			}

			// Resolves through FromName with volatileFlag false, so the result comes from the
			// shared cache or is added to it.
			return FromName(bCryptAlgorithmTraits.AssociatedKeyingName(), false);
		}

		/// <summary>
		/// Factory for the SshKeyData instance creation
		/// </summary>
		/// <returns></returns>
		public ISshKeyData ProcreateKeyData()
		{
			// Invokes the stored factory on every call; each of the factory methods in
			// SshKeyDataFactories constructs a new data object around this instance.
			return _skdFactory(this);
		}

		// helper method for clearing the cache
		public static void InitializeKeyInfoDictionary()
		{
			// Entries in the old cache are disposed before it is replaced. Reading
			// SequenceProducerRoot builds a producer if none was ever requested, so such an entry
			// gets one created and then disposed. Null values from failed support checks are
			// skipped.
			if (_keyInfos != null) {
				foreach (SshKeyInfo ki in _keyInfos.Values) {
					if (ki != null) {
						ki.SequenceProducerRoot.Dispose();
					}
				}
			}

			// A new dictionary replaces the old one rather than clearing it. Callers that still
			// hold earlier entries keep them, with their producers already disposed.
			_keyInfos = new System.Collections.Concurrent.ConcurrentDictionary<string, SshKeyInfo>();
		}

		public override string ToString()
		{
			return Utils.Format("KeyInfo: {0}, BCryptAlgorithmName: {1}", BlobInfo, KeyAlgorithm);
		}

		/// <summary>
		/// Every RSA size shares one "rsa" definition; only the blob description carries the size.
		/// RSA entries report signature and encryption capability.
		/// </summary>
		private static SshKeyInfo Pack(SshKeyInfoData blobInfo)
		{
			return new SshKeyInfo(
				new SshAlgorithmDef("rsa", Global.SecurityTypeDigest, PublicKeyAlg.Rsa, Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.RSA),
				blobInfo,
				SshKeyDataFactories.CreateRsa,
				SshAlgorithmCapability.Signature | SshAlgorithmCapability.Encryption);
		}

		/// <summary>
		/// DH entries report key agreement only, using the key-exchange security type.
		/// </summary>
		private static SshKeyInfo CreateDh(SshKeyInfoData blobInfo)
		{
			return new SshKeyInfo(
				new SshAlgorithmDef("dh", Global.SecurityTypeKeyExch, PublicKeyAlg.DiffieHellman, Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.DiffieHellman),
				blobInfo,
				SshKeyDataFactories.CreateDh,
				SshAlgorithmCapability.KeyAgreement);
		}

		/// <summary>
		/// DSA entries report signature only; the choice of DSA producer by size happens in
		/// SshKeyInfoData.MakeDsaBlob.
		/// </summary>
		private static SshKeyInfo WrapDsa(SshKeyInfoData blobInfo)
		{
			return new SshKeyInfo(
				new SshAlgorithmDef("dsa", Global.SecurityTypeDigest, PublicKeyAlg.Dsa, Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.DSA),
				blobInfo,
				SshKeyDataFactories.CreateDsa,
				SshAlgorithmCapability.Signature);
		}

		/// <summary>
		/// Returns null for names that are not DH, RSA or DSA, or whose size cannot be parsed; the
		/// three builders below pass that null on as their result.
		/// </summary>
		private static SshKeyInfoData WrapCompositeValue(string str)
		{
			return SshKeyInfoData.FromName(str);
		}

		/// <summary>
		/// Creates a KeyInfo for algorithm rsa
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		private static SshKeyInfo DeriveRsa(string name)
		{
			var composite = WrapCompositeValue(name);
			if (composite == null) {
				return null;
			}

			var keyInfo = Pack(composite);

			// GetOrAdd keeps whichever instance was stored first. If two threads build the same
			// name at once, both get the same object and the extra one is dropped.
			return _keyInfos.GetOrAdd(name, keyInfo);
		}

		/// <summary>
		/// Creates a KeyInfo for algorithm dsa
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		private static SshKeyInfo CalculateDsa(string name)
		{
			var composite = WrapCompositeValue(name);
			if (composite == null) {
				return null;
			}

			var keyInfo = WrapDsa(composite);

			return _keyInfos.GetOrAdd(name, keyInfo);
		}

		/// <summary>
		/// Creates a KeyInfo for algorithm dh
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		private static SshKeyInfo GetDh(string name)
		{
			var composite = WrapCompositeValue(name);
			if (composite == null) {
				return null;
			}

			var keyInfo = CreateDh(composite);

			return _keyInfos.GetOrAdd(name, keyInfo);
		}

		/// <summary>
		/// Create a KeyInfo for algorithm MLkem
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		private static SshKeyInfo SynthesizeMlKem(string name)
		{
			// Only "mlkem512", "mlkem768" and "mlkem1024" resolve; every other spelling returns
			// null here.
			var composite = ResolveMlKemDefinition(name);
			if (composite.isEmpty) {
				return null;
			}

			// The size is parsed from the name text. A size of zero bits rejects the name before
			// any instance is built.
			var sizes = new KeySize(NameUtils.ParseKeySize(name));
			if (sizes.Bits == 0) {
				return null;
			}

			var sizedSshAlg = composite.unwrap();
			var keyInfo = new SshKeyInfo(
				sizedSshAlg,
				SshKeyInfoData.MakeMlKemBlob(sizedSshAlg, sizes),
				SshKeyDataFactories.CreateMlKem,
				SshAlgorithmCapability.KeyEncapsulation);

			return _keyInfos.GetOrAdd(name, keyInfo);
		}

		private static SshKeyInfo ConstructEcdsaName(string curveName, bool isVolatile)
		{
			// Names outside the eight curves listed in TranslateEcdsaType return null here, so the
			// switch below always finds a matching case.
			var sshAlgorithmDefMaybe = TranslateEcdsaType(curveName);
			if (sshAlgorithmDefMaybe.isEmpty) {
				return null;
			}

			var sshAlgorithmDef = sshAlgorithmDefMaybe.unwrap();
			SshKeyInfo keyInfo = null;
			var capability = SshAlgorithmCapability.Signature;
			// The three NIST curves are always built and cached. Each other curve is built first:
			// with isVolatile set it is returned uncached and skips the support check; otherwise
			// it is kept only if the platform check passes. For example, with FIPS-only mode on,
			// "ecdsa-sha2-brainpoolp256r1" resolves to null.
			switch (curveName) {
				case "ecdsa-sha2-nistp256":
					keyInfo = new SshKeyInfo(sshAlgorithmDef, SshKeyInfoData.MakeEccBlob(sshAlgorithmDef, KeySize.Bits256), SshKeyDataFactories.CreateEcdsa, capability);
					break;
				case "ecdsa-sha2-nistp384":
					keyInfo = new SshKeyInfo(sshAlgorithmDef, SshKeyInfoData.MakeEccBlob(sshAlgorithmDef, KeySize.Bits384), SshKeyDataFactories.CreateEcdsa, capability);
					break;
				case "ecdsa-sha2-nistp521":
					keyInfo = new SshKeyInfo(sshAlgorithmDef, SshKeyInfoData.MakeEccBlob(sshAlgorithmDef, KeySize.Bits521), SshKeyDataFactories.CreateEcdsa, capability);
					break;
				case "ecdsa-sha2-brainpoolp256r1":
					var brainPool256 = new SshKeyInfo(sshAlgorithmDef, SshKeyInfoData.MakeEccBlob(sshAlgorithmDef, KeySize.Bits256), SshKeyDataFactories.CreateEcdsa, capability);
					if (isVolatile) {
						return brainPool256;
					}
					keyInfo = IsBrainpoolSupported() ? brainPool256 : null;
					break;
				case "ecdsa-sha2-brainpoolp384r1":
					var brainPool384 = new SshKeyInfo(sshAlgorithmDef, SshKeyInfoData.MakeEccBlob(sshAlgorithmDef, KeySize.Bits384), SshKeyDataFactories.CreateEcdsa, capability);
					if (isVolatile) {
						return brainPool384;
					}
					keyInfo = IsBrainpoolSupported() ? brainPool384 : null;
					break;
				case "ecdsa-sha2-brainpoolp512r1":
					var brainPool512 = new SshKeyInfo(sshAlgorithmDef, SshKeyInfoData.MakeEccBlob(sshAlgorithmDef, KeySize.Bits512), SshKeyDataFactories.CreateEcdsa, capability);
					if (isVolatile) {
						return brainPool512;
					}
					keyInfo = IsBrainpoolSupported() ? brainPool512 : null;
					break;
				// secp256k1 is gated by the same Brainpool support check as the Brainpool curves.
				case "ecdsa-sha2-secp256k1":
					var secp256k1 = new SshKeyInfo(sshAlgorithmDef, SshKeyInfoData.MakeEccBlob(sshAlgorithmDef, KeySize.Bits256), SshKeyDataFactories.CreateEcdsa, capability);
					if (isVolatile) {
						return secp256k1;
					}
					keyInfo = IsBrainpoolSupported() ? secp256k1 : null;
					break;
				case "ecdsa-sha2-curve25519":
					// Curve25519 is described with a 255-bit size and gated by the 25519 check
					// instead.
					var curve25519 = new SshKeyInfo(sshAlgorithmDef, SshKeyInfoData.MakeEccBlob(sshAlgorithmDef, KeySize.Bits255), SshKeyDataFactories.CreateEcdsa, capability);
					if (isVolatile) {
						return curve25519;
					}
					keyInfo = IsEcc25519Supported() ? curve25519 : null;
					break;
			}

			// When the support check failed, keyInfo is null, and that null is what gets stored
			// and returned for this name.
			return _keyInfos.GetOrAdd(curveName, keyInfo);
		}

		private static SshKeyInfo ConstructMldsa(string name)
		{
			// Only "mldsa44", "mldsa65" and "mldsa87" resolve; TranslateMldsaType maps them to
			// levels 2, 3 and 5.
			var sshAlgorithmDefMaybe = TranslateMldsaType(name);
			if (sshAlgorithmDefMaybe.isEmpty) {
				return null;
			}

			// As with ML-KEM, a name whose parsed size has zero bits is rejected before anything
			// is cached.
			var sizes = new KeySize(NameUtils.ParseKeySize(name));
			if (sizes.Bits == 0) {
				return null;
			}

			var sshAlgorithmDef = sshAlgorithmDefMaybe.unwrap();
			var keyInfo = new SshKeyInfo(sshAlgorithmDef, SshKeyInfoData.MakeMldsaBlob(sshAlgorithmDef, sizes), SshKeyDataFactories.CreateMlDsa, SshAlgorithmCapability.Signature);

			return _keyInfos.GetOrAdd(name, keyInfo);
		}

		private static SshKeyInfo CreateEcdh(string name, bool isVolatile)
		{
			// Follows the same pattern as ConstructEcdsaName, but with key agreement capability
			// and the ECDH data factory. The NIST curves are always cached; the others honour
			// isVolatile and the platform checks.
			var composite = ConvertEcdh(name);
			if (composite.isEmpty) {
				return null;
			}

			var sshAlgorithmDef = composite.unwrap();
			SshKeyInfo keyInfo = null;
			var capability = SshAlgorithmCapability.KeyAgreement;
			switch (name) {
				case "ecdh-sha2-nistp256":
					keyInfo = new SshKeyInfo(sshAlgorithmDef, SshKeyInfoData.MakeEccBlob(sshAlgorithmDef, KeySize.Bits256), SshKeyDataFactories.CreateEcdh, capability);
					break;
				case "ecdh-sha2-nistp384":
					keyInfo = new SshKeyInfo(sshAlgorithmDef, SshKeyInfoData.MakeEccBlob(sshAlgorithmDef, KeySize.Bits384), SshKeyDataFactories.CreateEcdh, capability);
					break;
				case "ecdh-sha2-nistp521":
					keyInfo = new SshKeyInfo(sshAlgorithmDef, SshKeyInfoData.MakeEccBlob(sshAlgorithmDef, KeySize.Bits521), SshKeyDataFactories.CreateEcdh, capability);
					break;
				case "ecdh-sha2-brainpoolp256r1":
					var brainPool256 = new SshKeyInfo(sshAlgorithmDef, SshKeyInfoData.MakeEccBlob(sshAlgorithmDef, KeySize.Bits256), SshKeyDataFactories.CreateEcdh, capability);
					if (isVolatile) {
						return brainPool256;
					}

					keyInfo = IsBrainpoolSupported() ? brainPool256 : null;
					break;
				case "ecdh-sha2-brainpoolp384r1":
					var brainPool384 = new SshKeyInfo(sshAlgorithmDef, SshKeyInfoData.MakeEccBlob(sshAlgorithmDef, KeySize.Bits384), SshKeyDataFactories.CreateEcdh, capability);
					if (isVolatile) {
						return brainPool384;
					}

					keyInfo = IsBrainpoolSupported() ? brainPool384 : null;
					break;
				case "ecdh-sha2-brainpoolp512r1":
					var brainPool512 = new SshKeyInfo(sshAlgorithmDef, SshKeyInfoData.MakeEccBlob(sshAlgorithmDef, KeySize.Bits512), SshKeyDataFactories.CreateEcdh, capability);
					if (isVolatile) {
						return brainPool512;
					}

					keyInfo = IsBrainpoolSupported() ? brainPool512 : null;
					break;
				case "ecdh-sha2-secp256k1":
					var secp256k1 = new SshKeyInfo(sshAlgorithmDef, SshKeyInfoData.MakeEccBlob(sshAlgorithmDef, KeySize.Bits256), SshKeyDataFactories.CreateEcdh, capability);
					if (isVolatile) {
						return secp256k1;
					}

					keyInfo = IsBrainpoolSupported() ? secp256k1 : null;
					break;
				case "ecdh-sha2-curve25519":
					var curve25519 = new SshKeyInfo(sshAlgorithmDef, SshKeyInfoData.MakeEccBlob(sshAlgorithmDef, KeySize.Bits255), SshKeyDataFactories.CreateEcdh, capability);
					if (isVolatile) {
						return curve25519;
					}

					keyInfo = IsEcc25519Supported() ? curve25519 : null;
					break;
			}

			return _keyInfos.GetOrAdd(name, keyInfo);
		}

		private static SshKeyInfo DefinedFromName(string name)
		{
			SshKeyInfo sshKeyInfo;
			// TryGetValue leaves the out value null on a miss, so FromName cannot tell a missing
			// name from a stored null.
			_keyInfos.TryGetValue(name, out sshKeyInfo);
			return sshKeyInfo;
		}

		private static Maybe<SshAlgorithmDef> TranslateEcdsaType(string str)
		{
			// Maps an exact SSH name to its definition. The NIST curves get the ECC curve security
			// type; Brainpool, secp256k1 and curve25519 all get the Brainpool curve type.
			switch (str) {
				case "ecdsa-sha2-nistp256":
					return new SshAlgorithmDef("ecdsa-sha2-nistp256", Global.SecurityTypeEccCurve, PublicKeyAlg.EcdsaNist256, Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDsa);
				case "ecdsa-sha2-nistp384":
					return new SshAlgorithmDef("ecdsa-sha2-nistp384", Global.SecurityTypeEccCurve, PublicKeyAlg.EcdsaNist384, Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDsa);
				case "ecdsa-sha2-nistp521":
					return new SshAlgorithmDef("ecdsa-sha2-nistp521", Global.SecurityTypeEccCurve, PublicKeyAlg.EcdsaNist521, Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDsa);
				case "ecdsa-sha2-brainpoolp256r1":
					return new SshAlgorithmDef("ecdsa-sha2-brainpoolp256r1", Global.SecurityTypeBrainPoolCurve, PublicKeyAlg.EcdsaBrainpoolP256R1, Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDsa);
				case "ecdsa-sha2-brainpoolp384r1":
					return new SshAlgorithmDef("ecdsa-sha2-brainpoolp384r1", Global.SecurityTypeBrainPoolCurve, PublicKeyAlg.EcdsaBrainpoolP384R1, Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDsa);
				case "ecdsa-sha2-brainpoolp512r1":
					return new SshAlgorithmDef("ecdsa-sha2-brainpoolp512r1", Global.SecurityTypeBrainPoolCurve, PublicKeyAlg.EcdsaBrainpoolP512R1, Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDsa);
				case "ecdsa-sha2-secp256k1":
					return new SshAlgorithmDef("ecdsa-sha2-secp256k1", Global.SecurityTypeBrainPoolCurve, PublicKeyAlg.EcdsaSecp256K1, Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDsa);
				case "ecdsa-sha2-curve25519":
					return new SshAlgorithmDef("ecdsa-sha2-curve25519", Global.SecurityTypeBrainPoolCurve, PublicKeyAlg.EcdsaCurve25519, Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDsa);
				default:
					return Maybe<SshAlgorithmDef>.Empty;
			}
		}

		private static Maybe<SshAlgorithmDef> TranslateMldsaType(string str)
		{
			PublicKeyAlg generalKeyAlgo;
			switch (str) {
				case "mldsa44":
					generalKeyAlgo = PublicKeyAlg.MlDsaLvl2;
					break;
				case "mldsa65":
					generalKeyAlgo = PublicKeyAlg.MlDsaLvl3;
					break;
				case "mldsa87":
					generalKeyAlgo = PublicKeyAlg.MlDsaLvl5;
					break;
				default:
					return Maybe<SshAlgorithmDef>.Empty;
			}

			// The definition keeps the input string as its name and uses the digest security type,
			// like the RSA and DSA definitions.
			return new SshAlgorithmDef(str, Global.SecurityTypeDigest, generalKeyAlgo, Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.MLDsa);
		}

		private static Maybe<SshAlgorithmDef> ConvertEcdh(string str)
		{
			// The NIST curves get the key-exchange security type; all other curves get the
			// Brainpool key-exchange type.
			switch (str) {
				case "ecdh-sha2-nistp256":
					return new SshAlgorithmDef("ecdh-sha2-nistp256", Global.SecurityTypeKeyExch, PublicKeyAlg.EcdhNist256, Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDH);
				case "ecdh-sha2-nistp384":
					return new SshAlgorithmDef("ecdh-sha2-nistp384", Global.SecurityTypeKeyExch, PublicKeyAlg.EcdhNist384, Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDH);
				case "ecdh-sha2-nistp521":
					return new SshAlgorithmDef("ecdh-sha2-nistp521", Global.SecurityTypeKeyExch, PublicKeyAlg.EcdhNist521, Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDH);
				case "ecdh-sha2-brainpoolp256r1":
					return new SshAlgorithmDef("ecdh-sha2-brainpoolp256r1", Global.SecurityTypeBrainPoolKeyExch, PublicKeyAlg.EcdhBrainpoolP256R1, Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDH);
				case "ecdh-sha2-brainpoolp384r1":
					return new SshAlgorithmDef("ecdh-sha2-brainpoolp384r1", Global.SecurityTypeBrainPoolKeyExch, PublicKeyAlg.EcdhBrainpoolP384R1, Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDH);
				case "ecdh-sha2-brainpoolp512r1":
					return new SshAlgorithmDef("ecdh-sha2-brainpoolp512r1", Global.SecurityTypeBrainPoolKeyExch, PublicKeyAlg.EcdhBrainpoolP512R1, Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDH);
				case "ecdh-sha2-curve25519":
					return new SshAlgorithmDef("ecdh-sha2-curve25519", Global.SecurityTypeBrainPoolKeyExch, PublicKeyAlg.EcdhCurve25519, Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDH);
				case "ecdh-sha2-secp256k1":
					return new SshAlgorithmDef("ecdh-sha2-secp256k1", Global.SecurityTypeBrainPoolKeyExch, PublicKeyAlg.EcdhSecp256K1, Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDH);
				default:
					return Maybe<SshAlgorithmDef>.Empty;
			}
		}

		/// <summary>
		/// Translate the string representation to the <see cref="SshAlgorithmDef"/>
		/// </summary>
		/// <param name="str">String representation of the ML-KEM algorithm, e.g. mlkem768</param>
		/// <returns>Internal representation of the name.</returns>
		private static Maybe<SshAlgorithmDef> ResolveMlKemDefinition(string str)
		{
			PublicKeyAlg generalKeyAlgo;
			switch (str) {
				case "mlkem512":
					generalKeyAlgo = PublicKeyAlg.MlKemLvl1;
					break;
				case "mlkem768":
					generalKeyAlgo = PublicKeyAlg.MlKemLvl3;
					break;
				case "mlkem1024":
					generalKeyAlgo = PublicKeyAlg.MlKemLvl5;
					break;
				default:
					return Maybe<SshAlgorithmDef>.Empty;
			}

			// As with ML-DSA, the definition's name is the input string and it uses the digest
			// security type.
			return new SshAlgorithmDef(str, Global.SecurityTypeDigest, generalKeyAlgo, (Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId)9);
		}

		private static bool IsBrainpoolSupported()
		{
			// Both platform checks require FIPS-only mode to be off as well as their
			// CryptoTesterHelperSsh test to pass.
			return !Rebex.Security.Cryptography.CryptoHelper.UseFipsAlgorithmsOnly && CryptoTesterHelperSsh.PossessesEcdsaBrainpool();
		}

		private static bool IsEcc25519Supported()
		{
			return !Rebex.Security.Cryptography.CryptoHelper.UseFipsAlgorithmsOnly && CryptoTesterHelperSsh.TestCurve25519More();
		}

		private SequenceProducer CreateSequenceProducer()
		{
			// Called once through the Lazy field, using this instance's general key algorithm.
			return new SequenceProducer(KeyAlgorithm);
		}
	}
}
