/*
 * Describes how keys of one algorithm and size are stored: the blob type strings used to export
 * and import private and public keys, the key size, and a key-pair producer object. Instances come
 * only from the static factories. FromName turns DH, RSA and DSA names into a size, while
 * SshKeyInfo calls the ECC, ML-DSA and ML-KEM factories with a definition it has already resolved.
 * The import ids fall back to the export ids unless set separately, which only the RSA factory
 * does.
 */
namespace HttpLib.Ssh {
	internal class SshKeyInfoData {
		/// <summary>
		/// The import ids stay null unless CreateDualizedBlob sets them; the Import properties then
		/// fall back to the export ids.
		/// </summary>
		private string _importPrivateBlobId;
		private string _importPublicBlobId;
		[DataField]
		private KeySize _size;
		private string _exportPublicBlobId;
		private string _exportPrivateBlobId;
		private KeyPairProdX _keyPairProdX;

		private SshKeyInfoData(
			KeySize size,
			string privateBlobId,
			string publicBlobId,
			KeyPairProdX keyPairProdX)
		{
			_size = size;
			// Null blob ids become empty strings, so the Export properties never return null.
			ExportPublicBlobId = publicBlobId ?? string.Empty;
			ExportPrivateBlobId = privateBlobId ?? string.Empty;
			KeyPairProd = keyPairProdX;
		}

		/// <summary>
		/// Gets this key's size.
		/// </summary>
		public KeySize EncryptionStrength 
		{
			get
			{
				return _size;
			}
		}
		
		public string ExportPublicBlobId {
			get {
				return _exportPublicBlobId;
			}
			private set {
				_exportPublicBlobId = value;
			}
		}

		public string ExportPrivateBlobId {
			get {
				return _exportPrivateBlobId;
			}
			private set {
				_exportPrivateBlobId = value;
			}
		}

		public string ImportPrivateBlobId {
			get {
				// Falls back to the export id, so only RSA, built through CreateDualizedBlob,
				// imports with a different private blob id than the one it exports.
				return _importPrivateBlobId ?? ExportPrivateBlobId;
			}
			private set {
				_importPrivateBlobId = value;
			}
		}

		public string ImportPublicBlobId {
			get {
				return _importPublicBlobId ?? ExportPublicBlobId;
			}
			private set {
				_importPublicBlobId = value;
			}
		}

		public KeyPairProdX KeyPairProd
		{
			get
			{
				return _keyPairProdX;
			}
			private set
			{
				_keyPairProdX = value;
			}
		}

		public bool IsUsingKeyPairProdBlobFactory {
			get {
				// True whenever a producer object was passed to the constructor.
				return KeyPairProd != null;
			}
		}

		public override string ToString()
		{
			return Utils.Format("KeySize: {0}, ExportBCryptPublicKeyBlobId: {1}, ExportBCryptPrivateKeyBlobId: {2}, ImportBCryptPrivateKeyBlobId: {3}, ImportBCryptPublicKeyBlobId: {4}",
				new object[] { EncryptionStrength, ExportPublicBlobId, ExportPrivateBlobId, ImportPrivateBlobId, ImportPublicBlobId });
		}

		/// <summary>
		/// SshKeyData factory method for ECDH and ECDSA keys.
		/// </summary>
		/// <param name="algorithmDefinition">Internal representation of the name.</param>
		/// <param name="traitsEcc">Itemized specification of the key.</param>
		public static SshKeyInfoData MakeEccBlob(SshAlgorithmDef algorithmDefinition, KeySize traitsEcc)
		{
			// The ECC producer receives both the definition and the size, while the ML-DSA and
			// ML-KEM producers get only the definition; all three still store the size.
			return CreateBlob("ECCPRIVATEBLOB", "ECCPUBLICBLOB", traitsEcc, new EccKeyProdX(algorithmDefinition, traitsEcc));
		}

		/// <summary>
		/// SshKeyData factory method for MLDSA keys.
		/// </summary>
		/// <param name="algorithmDefinition">Internal representation of the name.</param>
		/// <param name="traitsPqds">Itemized specification of the key.</param>
		public static SshKeyInfoData MakeMldsaBlob(SshAlgorithmDef algorithmDefinition, KeySize traitsPqds)
		{
			return CreateBlob("PQDSAPRIVATEBLOB", "PQDSAPUBLICBLOB", traitsPqds, new MlDsaKeyProdX(algorithmDefinition));
		}

		/// <summary>
		/// SshKeyData factory method for MLKEM keys.
		/// </summary>
		/// <param name="algorithmDefinition">Internal representation of the name.</param>
		/// <param name="traitsKem">Itemized specification of the key.</param>
		public static SshKeyInfoData MakeMlKemBlob(SshAlgorithmDef algorithmDefinition, KeySize traitsKem)
		{
			return CreateBlob("MLKEMPRIVATEBLOB", "MLKEMPUBLICBLOB", traitsKem, new KemKeyProdX(algorithmDefinition));
		}

		/// <summary>
		/// SshKeyData factory method for DH keys.
		/// </summary>
		/// <param name="algorithmDefinition">Internal representation of the name.</param>
		/// <param name="bits">Itemized specification of the key.</param>
		public static SshKeyInfoData MakeDhBlob(SshAlgorithmDef algorithmDefinition, KeySize bits)
		{
			// Produces the same blob ids, size and producer as CreateDhBlob does for the same
			// size.
			return CreateBlob("DHPRIVATEBLOB", "DHPUBLICBLOB", bits, KeyPairProds.DiffieHellman);
		}

		/// <summary>
		/// SshKeyData factory method for RSA keys.
		/// </summary>
		/// <param name="algorithmDefinition">Itemized specification of the key.</param>
		public static SshKeyInfoData MakeRsaBlob(KeySize algorithmDefinition)
		{
			// RSA exports the full private blob but imports the plain private blob; the public
			// blob id is the same in both directions.
			return CreateDualizedBlob("RSAFULLPRIVATEBLOB", "RSAPUBLICBLOB", "RSAPRIVATEBLOB", "RSAPUBLICBLOB", algorithmDefinition, KeyPairProds.Rsa);
		}

		public static SshKeyInfoData MakeDsaBlob(KeySize algorithmDefinition)
		{
			// Sizes up to DsaLegacyLimit use the OneDsa producer and larger ones use TwoDsa; the
			// blob ids are the same either way.
			var keyBlobX = algorithmDefinition <= KeySize.DsaLegacyLimit ? KeyPairProds.OneDsa : KeyPairProds.TwoDsa;
			return CreateBlob("DSAPRIVATEBLOB", "DSAPUBLICBLOB", algorithmDefinition, keyBlobX);
		}

		public static SshKeyInfoData FromName(string name)
		{
			// Checks DH, then RSA, then DSA through SshKeyNames. A name matching none of them
			// returns null, as does a name whose size KeySize.FromName cannot read.
			if (SshKeyNames.IsDh(name)) {
				return FromDhName(name);
			}
			if (SshKeyNames.IsRsa(name)) {
				return FromRsaName(name);
			}
			if (SshKeyNames.IsDsa(name)) {
				return FromDsaName(name);
			}
			return null;
		}

		// helper

		private static SshKeyInfoData FromRsaName(string name)
		{
			// A size that KeySize.FromName cannot read yields null here, which the SshKeyInfo
			// builders turn into a null lookup result.
			System.Nullable<KeySize> size = KeySize.FromName(name);
			if (size.HasValue) {
				return MakeRsaBlob(size.Value);
			}
			return null;
		}

		private static SshKeyInfoData FromDhName(string name)
		{
			System.Nullable<KeySize> size = KeySize.FromName(name);
			if (size.HasValue) {
				return CreateDhBlob(size.Value);
			}
			return null;
		}

		private static SshKeyInfoData CreateDhBlob(KeySize size)
		{
			return CreateBlob("DHPRIVATEBLOB", "DHPUBLICBLOB", size, KeyPairProds.DiffieHellman);
		}

		private static SshKeyInfoData FromDsaName(string name)
		{
			System.Nullable<KeySize> size = KeySize.FromName(name);
			if (size.HasValue) {
				return MakeDsaBlob(size.Value);
			}
			return null;
		}

		private static SshKeyInfoData CreateBlob(
			string privateBlobId,
			string publicBlobId,
			KeySize size,
			KeyPairProdX keyPairProdX)
		{
			return new SshKeyInfoData(size, privateBlobId, publicBlobId, keyPairProdX);
		}

		private static SshKeyInfoData CreateDualizedBlob(
			string exportPrivate,
			string exportPublic,
			string importPrivate,
			string importPublic,
			KeySize size,
			KeyPairProdX keyPairProdX)
		{
			// The object initializer sets the import ids after the constructor has run, overriding
			// the fallback to the export ids.
			return new SshKeyInfoData(size, exportPrivate, exportPublic, keyPairProdX) {
				ImportPrivateBlobId = importPrivate,
				ImportPublicBlobId = importPublic
			};
		}
	}
}
