/*
 * Represents a named TLS signature scheme that may carry a TLS 1.2 signature algorithm code, a TLS
 * 1.3 scheme id, or both. From these codes and the cryptographic support currently reported by
 * HashingAlgorithm, AsymmetricKeyAlgorithm and CryptoHelper, it derives flags for availability in
 * TLS 1.2, availability in TLS 1.3 and whether the scheme counts as SHA-1. The flags are computed
 * in the constructor and recomputed only by Refresh, or by RefreshAll for the predefined static
 * instances. Equality and hashing use only the name, ignoring case, so a scheme built from a name
 * equals the matching predefined instance.
 */
using Rebex.Security.Cryptography;
using System;
namespace Rebex.Net {
	public sealed class TlsSignatureScheme : IEquatable<TlsSignatureScheme> {
		private string name;
		/// <summary>
		/// These three flags are snapshots from UpdateAvailability. They do not follow later
		/// changes in algorithm support until Refresh runs.
		/// </summary>
		private bool availableInTls13;
		private bool availableInTls12;
		private bool isSha1;
		private pririvia.Optional<pririvia.TlsSignatureSchemeID> tls13Scheme;
		private pririvia.Optional<pririvia.Tls12SignatureAlgorithm> tls12Algorithm;
		/// <summary>
		/// At least one of the two codes must be present, otherwise ArgumentException is thrown
		/// with "name" as its message. Availability is computed before the constructor returns.
		/// </summary>
		internal TlsSignatureScheme(string name, pririvia.Optional<pririvia.Tls12SignatureAlgorithm> tls12Algorithm, pririvia.Optional<pririvia.TlsSignatureSchemeID> tls13Scheme) {
			if (tls12Algorithm.IsEmpty && tls13Scheme.IsEmpty) {
				throw new System.ArgumentException("name");
			}
			this.Name = name;
			this.Tls12Algorithm = tls12Algorithm;
			this.Tls13Scheme = tls13Scheme;
			this.UpdateAvailability();
		}
		/// <summary>
		/// The name is parsed separately for each protocol version. It is accepted if either parse
		/// yields a value, so a name known only to TLS 1.3 gives an instance with
		/// IsAvailableInTLS12 false.
		/// </summary>
		public TlsSignatureScheme(string name) : this(name, pririvia.ojcll.ifynx(name), Rebex.Net.Tls13.TlsUtils.ParseTlsSignatureSchemeID(name)) {
		}
		public string Name {
			get {
				return this.name;
			}
			private set {
				this.name = value;
			}
		}
		/// <summary>
		/// False whenever Tls13Scheme is empty, otherwise the result of ComputeAvailableInTls13 at
		/// the last refresh.
		/// </summary>
		public bool IsAvailableInTLS13 {
			get {
				return this.availableInTls13;
			}
			private set {
				this.availableInTls13 = value;
			}
		}
		/// <summary>
		/// False whenever Tls12Algorithm is empty, otherwise the result of ComputeAvailableInTls12
		/// at the last refresh.
		/// </summary>
		public bool IsAvailableInTLS12 {
			get {
				return this.availableInTls12;
			}
			private set {
				this.availableInTls12 = value;
			}
		}
		/// <summary>
		/// Depends only on the TLS 1.2 code, so a scheme with no TLS 1.2 code is never SHA-1 here.
		/// </summary>
		internal bool IsSha1 {
			get {
				return this.isSha1;
			}
			private set {
				this.isSha1 = value;
			}
		}
		internal pririvia.Optional<pririvia.TlsSignatureSchemeID> Tls13Scheme {
			get {
				return this.tls13Scheme;
			}
			private set {
				this.tls13Scheme = value;
			}
		}
		internal pririvia.Optional<pririvia.Tls12SignatureAlgorithm> Tls12Algorithm {
			get {
				return this.tls12Algorithm;
			}
			private set {
				this.tls12Algorithm = value;
			}
		}
		public static TlsSignatureScheme Rsa_pkcs1_sha256 {
			get {
				return TlsSignatureScheme.rsaPkcs1Sha256;
			}
		}
		public static TlsSignatureScheme Rsa_pkcs1_sha384 {
			get {
				return TlsSignatureScheme.rsaPkcs1Sha384;
			}
		}
		public static TlsSignatureScheme Rsa_pkcs1_sha512 {
			get {
				return TlsSignatureScheme.rsaPkcs1Sha512;
			}
		}
		public static TlsSignatureScheme Ecdsa_secp256r1_sha256 {
			get {
				return TlsSignatureScheme.ecdsaSecp256r1Sha256;
			}
		}
		public static TlsSignatureScheme Ecdsa_secp384r1_sha384 {
			get {
				return TlsSignatureScheme.ecdsaSecp384r1Sha384;
			}
		}
		public static TlsSignatureScheme Ecdsa_secp521r1_sha512 {
			get {
				return TlsSignatureScheme.ecdsaSecp521r1Sha512;
			}
		}
		public static TlsSignatureScheme Ecdsa_brainpoolP256r1tls13_sha256 {
			get {
				return TlsSignatureScheme.ecdsaBrainpoolP256r1Sha256;
			}
		}
		public static TlsSignatureScheme Ecdsa_brainpoolP384r1tls13_sha384 {
			get {
				return TlsSignatureScheme.ecdsaBrainpoolP384r1Sha384;
			}
		}
		public static TlsSignatureScheme Ecdsa_brainpoolP512r1tls13_sha512 {
			get {
				return TlsSignatureScheme.ecdsaBrainpoolP512r1Sha512;
			}
		}
		public static TlsSignatureScheme Rsa_pss_rsae_sha256 {
			get {
				return TlsSignatureScheme.rsaPssRsaeSha256;
			}
		}
		public static TlsSignatureScheme Rsa_pss_rsae_sha384 {
			get {
				return TlsSignatureScheme.rsaPssRsaeSha384;
			}
		}
		public static TlsSignatureScheme Rsa_pss_rsae_sha512 {
			get {
				return TlsSignatureScheme.rsaPssRsaeSha512;
			}
		}
		public static TlsSignatureScheme Ed25519 {
			get {
				return TlsSignatureScheme.ed25519;
			}
		}
		/// <summary>
		/// These four predefined instances are internal, unlike the public ones around them.
		/// RefreshAll still refreshes them.
		/// </summary>
		internal static TlsSignatureScheme Ed448 {
			get {
				return TlsSignatureScheme.ed448;
			}
		}
		internal static TlsSignatureScheme RsaPssPssSha256 {
			get {
				return TlsSignatureScheme.rsaPssPssSha256;
			}
		}
		internal static TlsSignatureScheme RsaPssPssSha384 {
			get {
				return TlsSignatureScheme.rsaPssPssSha384;
			}
		}
		internal static TlsSignatureScheme RsaPssPssSha512 {
			get {
				return TlsSignatureScheme.rsaPssPssSha512;
			}
		}
		public static TlsSignatureScheme Rsa_pkcs1_sha1 {
			get {
				return TlsSignatureScheme.rsaPkcs1Sha1;
			}
		}
		public static TlsSignatureScheme Ecdsa_sha1 {
			get {
				return TlsSignatureScheme.ecdsaSha1;
			}
		}
		public static TlsSignatureScheme Dsa_sha1 {
			get {
				return TlsSignatureScheme.dsaSha1;
			}
		}
		public static TlsSignatureScheme Mldsa44 {
			get {
				return TlsSignatureScheme.mldsa44;
			}
		}
		public static TlsSignatureScheme Mldsa65 {
			get {
				return TlsSignatureScheme.mldsa65;
			}
		}
		public static TlsSignatureScheme Mldsa87 {
			get {
				return TlsSignatureScheme.mldsa87;
			}
		}
		/// <summary>
		/// Needed after the available algorithms change, for example after
		/// CryptoHelper.UseFipsAlgorithmsOnly is switched, because the flags are not recomputed on
		/// read.
		/// </summary>
		internal void Refresh() {
			this.UpdateAvailability();
		}
		public bool Equals(TlsSignatureScheme other) {
			if (other == null) {
				return false;
			}
			if (object.ReferenceEquals(this, other)) {
				return true;
			}
			// Case-insensitive ordinal name comparison only. The codes and availability flags are
			// not compared.
			return string.Equals(this.Name, other.Name, StringComparison.OrdinalIgnoreCase);
		}
		public override bool Equals(object obj) {
			if (obj == null) {
				return false;
			}
			if (object.ReferenceEquals(this, obj)) {
				return true;
			}
			if (obj.GetType() != this.GetType()) {
				return false;
			}
			return this.Equals((TlsSignatureScheme)obj);
		}
		public override int GetHashCode() {
			if (this.Name == null) {
				return 0;
			}
			// Matches the comparer used by Equals, so equal instances hash alike.
			return StringComparer.OrdinalIgnoreCase.GetHashCode(this.Name);
		}
		public override string ToString() {
			return pririvia.StringUtil.Format("Name: {0}", this.Name);
		}
		/// <summary>
		/// True only for TLS 1.3 scheme codes 2074 to 2076 inclusive. A scheme without a TLS 1.3
		/// id, such as dsa_sha1, returns false.
		/// </summary>
		internal bool IsBrainpool() {
			if (this.Tls13Scheme.IsEmpty) {
				return false;
			}
			// The enum value is read as its 16-bit code for the range check.
			ushort code = (ushort)this.Tls13Scheme.GetValue();
			if (code >= 2074 && code <= 2076) {
				return true;
			}
			return false;
		}
		/// <summary>
		/// Each flag is computed independently from the stored codes, so the order of these three
		/// calls does not matter.
		/// </summary>
		private void UpdateAvailability() {
			this.IsAvailableInTLS13 = this.ComputeAvailableInTls13();
			this.IsAvailableInTLS12 = this.ComputeAvailableInTls12();
			this.IsSha1 = this.ComputeIsSha1();
		}
		private bool ComputeIsSha1() {
			// Masks the code with 65280, keeping the high byte, and compares the result with 512,
			// so codes 512 to 767 match. Example: 513 & 65280 = 512 gives true, while 1025 & 65280
			// = 1024 gives false.
			return this.Tls12Algorithm.HasValue && (this.Tls12Algorithm.GetValue() & (pririvia.Tls12SignatureAlgorithm)65280) == (pririvia.Tls12SignatureAlgorithm)512;
		}
		private bool ComputeAvailableInTls12() {
			if (this.Tls12Algorithm.IsEmpty) {
				return false;
			}
			// All three hash checks run before the switch, whichever case is taken.
			bool sha256Supported = HashingAlgorithm.IsSupported(HashingAlgorithmId.SHA256);
			bool sha384Supported = HashingAlgorithm.IsSupported(HashingAlgorithmId.SHA384);
			bool sha512Supported = HashingAlgorithm.IsSupported(HashingAlgorithmId.SHA512);
			// Each listed code maps to the support of one of SHA-256, SHA-384 or SHA-512, or to a
			// fixed true or false. Codes not listed fall to the default and return false.
			switch (this.Tls12Algorithm.GetValue()) {
			case pririvia.Tls12SignatureAlgorithm.rkgzz:
				return sha256Supported;
			case pririvia.Tls12SignatureAlgorithm.lruwf:
				return sha384Supported;
			case pririvia.Tls12SignatureAlgorithm.gqyjd:
				return sha512Supported;
			case pririvia.Tls12SignatureAlgorithm.vdyfq:
				return sha256Supported;
			case pririvia.Tls12SignatureAlgorithm.shgey:
				return sha384Supported;
			case pririvia.Tls12SignatureAlgorithm.dnmlh:
				return sha512Supported;
			case pririvia.Tls12SignatureAlgorithm.fobql:
				return sha512Supported;
			case pririvia.Tls12SignatureAlgorithm.wyfbx:
				return false;
			case pririvia.Tls12SignatureAlgorithm.gbems:
			case pririvia.Tls12SignatureAlgorithm.dvmre:
			case pririvia.Tls12SignatureAlgorithm.wsbdu:
				return true;
			case pririvia.Tls12SignatureAlgorithm.scoea:
			case pririvia.Tls12SignatureAlgorithm.otvag:
			case pririvia.Tls12SignatureAlgorithm.ampad:
				return false;
			default:
				return false;
			}
		}
		private bool ComputeAvailableInTls13() {
			// A scheme with only a TLS 1.2 code, such as dsa_sha1, is never available in TLS 1.3.
			if (this.Tls13Scheme.IsEmpty) {
				return false;
			}
			// Curve-based cases ask AsymmetricKeyAlgorithm whether the algorithm and parameter OID
			// shown are supported, passing 0 as the third argument each time.
			switch (this.Tls13Scheme.GetValue()) {
			case pririvia.TlsSignatureSchemeID.iasbw:
				return AsymmetricKeyAlgorithm.IsSupported(AsymmetricKeyAlgorithmId.ECDsa, "1.3.132.0.34", 0);
			case pririvia.TlsSignatureSchemeID.yxjiw:
				return AsymmetricKeyAlgorithm.IsSupported(AsymmetricKeyAlgorithmId.ECDsa, "1.3.132.0.35", 0);
			case pririvia.TlsSignatureSchemeID.dsbri:
				return AsymmetricKeyAlgorithm.IsSupported(AsymmetricKeyAlgorithmId.ECDsa, "1.3.36.3.3.2.8.1.1.7", 0);
			case pririvia.TlsSignatureSchemeID.agndl:
				return AsymmetricKeyAlgorithm.IsSupported(AsymmetricKeyAlgorithmId.ECDsa, "1.3.36.3.3.2.8.1.1.11", 0);
			case pririvia.TlsSignatureSchemeID.dwagk:
				return AsymmetricKeyAlgorithm.IsSupported(AsymmetricKeyAlgorithmId.ECDsa, "1.3.36.3.3.2.8.1.1.13", 0);
			case pririvia.TlsSignatureSchemeID.dtbeb:
				return AsymmetricKeyAlgorithm.IsSupported(AsymmetricKeyAlgorithmId.EdDsa, "1.3.101.112", 0);
			case pririvia.TlsSignatureSchemeID.wulha:
			case pririvia.TlsSignatureSchemeID.iiyls:
			case pririvia.TlsSignatureSchemeID.kpxie:
			case pririvia.TlsSignatureSchemeID.wsqep:
			case pririvia.TlsSignatureSchemeID.yhmsd:
			case pririvia.TlsSignatureSchemeID.mdtgo:
				// These six ids count as available without any runtime check.
				return true;
			case pririvia.TlsSignatureSchemeID.blrcd:
				return AsymmetricKeyAlgorithm.IsSupported(AsymmetricKeyAlgorithmId.ECDsa, "1.2.840.10045.3.1.7", 0);
			case pririvia.TlsSignatureSchemeID.rggvv:
			case pririvia.TlsSignatureSchemeID.eghgt:
			case pririvia.TlsSignatureSchemeID.hbjqb:
			case pririvia.TlsSignatureSchemeID.jbfrj:
				// These four ids are never reported as available.
				return false;
			case pririvia.TlsSignatureSchemeID.ufawv:
				return AsymmetricKeyAlgorithm.IsSupported(AsymmetricKeyAlgorithmId.MLDsa, "2.16.840.1.101.3.4.3.17", 0);
			case pririvia.TlsSignatureSchemeID.ahdak:
				return AsymmetricKeyAlgorithm.IsSupported(AsymmetricKeyAlgorithmId.MLDsa, "2.16.840.1.101.3.4.3.18", 0);
			case pririvia.TlsSignatureSchemeID.fkzct:
				return AsymmetricKeyAlgorithm.IsSupported(AsymmetricKeyAlgorithmId.MLDsa, "2.16.840.1.101.3.4.3.19", 0);
			case pririvia.TlsSignatureSchemeID.iwuzk:
			case pririvia.TlsSignatureSchemeID.iqyka:
				// These two ids are available only while the FIPS-only setting is off.
				return !CryptoHelper.UseFipsAlgorithmsOnly;
			case pririvia.TlsSignatureSchemeID.geckm:
			// geckm and any id not listed are reported as unavailable.
			default:
				return false;
			}
		}
		/// <summary>
		/// Refreshes every predefined static instance. Instances created through the public
		/// constructor are not reached here and need their own Refresh.
		/// </summary>
		internal static void RefreshAll() {
			TlsSignatureScheme.rsaPkcs1Sha256.Refresh();
			TlsSignatureScheme.rsaPkcs1Sha384.Refresh();
			TlsSignatureScheme.rsaPkcs1Sha512.Refresh();
			TlsSignatureScheme.ecdsaSecp256r1Sha256.Refresh();
			TlsSignatureScheme.ecdsaSecp384r1Sha384.Refresh();
			TlsSignatureScheme.ecdsaSecp521r1Sha512.Refresh();
			TlsSignatureScheme.ecdsaBrainpoolP256r1Sha256.Refresh();
			TlsSignatureScheme.ecdsaBrainpoolP384r1Sha384.Refresh();
			TlsSignatureScheme.ecdsaBrainpoolP512r1Sha512.Refresh();
			TlsSignatureScheme.rsaPssRsaeSha256.Refresh();
			TlsSignatureScheme.rsaPssRsaeSha384.Refresh();
			TlsSignatureScheme.rsaPssRsaeSha512.Refresh();
			TlsSignatureScheme.rsaPssPssSha256.Refresh();
			TlsSignatureScheme.rsaPssPssSha384.Refresh();
			TlsSignatureScheme.rsaPssPssSha512.Refresh();
			TlsSignatureScheme.rsaPkcs1Sha1.Refresh();
			TlsSignatureScheme.ed25519.Refresh();
			TlsSignatureScheme.ed448.Refresh();
			TlsSignatureScheme.ecdsaSha1.Refresh();
			TlsSignatureScheme.dsaSha1.Refresh();
			TlsSignatureScheme.mldsa44.Refresh();
			TlsSignatureScheme.mldsa65.Refresh();
			TlsSignatureScheme.mldsa87.Refresh();
		}
		/// <summary>
		/// Each predefined instance gets a fixed TLS 1.2 code, a TLS 1.3 id, or both. None means
		/// the scheme has no code in that protocol version, which makes the matching availability
		/// flag false.
		/// </summary>
		private static readonly TlsSignatureScheme rsaPkcs1Sha256 = new TlsSignatureScheme("rsa_pkcs1_sha256", (pririvia.Optional<pririvia.Tls12SignatureAlgorithm>)(pririvia.Tls12SignatureAlgorithm)1025, (pririvia.Optional<pririvia.TlsSignatureSchemeID>)pririvia.TlsSignatureSchemeID.RsaPkcs1Sha256);
		private static readonly TlsSignatureScheme rsaPkcs1Sha384 = new TlsSignatureScheme("rsa_pkcs1_sha384", (pririvia.Optional<pririvia.Tls12SignatureAlgorithm>)(pririvia.Tls12SignatureAlgorithm)1281, (pririvia.Optional<pririvia.TlsSignatureSchemeID>)pririvia.TlsSignatureSchemeID.RsaPkcs1Sha384);
		private static readonly TlsSignatureScheme rsaPkcs1Sha512 = new TlsSignatureScheme("rsa_pkcs1_sha512", (pririvia.Optional<pririvia.Tls12SignatureAlgorithm>)(pririvia.Tls12SignatureAlgorithm)1537, (pririvia.Optional<pririvia.TlsSignatureSchemeID>)pririvia.TlsSignatureSchemeID.RsaPkcs1Sha512);
		private static readonly TlsSignatureScheme ecdsaSecp256r1Sha256 = new TlsSignatureScheme("ecdsa_secp256r1_sha256", (pririvia.Optional<pririvia.Tls12SignatureAlgorithm>)(pririvia.Tls12SignatureAlgorithm)1027, (pririvia.Optional<pririvia.TlsSignatureSchemeID>)pririvia.TlsSignatureSchemeID.EcdsaSecp256r1Sha256);
		private static readonly TlsSignatureScheme ecdsaSecp384r1Sha384 = new TlsSignatureScheme("ecdsa_secp384r1_sha384", (pririvia.Optional<pririvia.Tls12SignatureAlgorithm>)(pririvia.Tls12SignatureAlgorithm)1283, (pririvia.Optional<pririvia.TlsSignatureSchemeID>)pririvia.TlsSignatureSchemeID.EcdsaSecp384r1Sha384);
		private static readonly TlsSignatureScheme ecdsaSecp521r1Sha512 = new TlsSignatureScheme("ecdsa_secp521r1_sha512", (pririvia.Optional<pririvia.Tls12SignatureAlgorithm>)(pririvia.Tls12SignatureAlgorithm)1539, (pririvia.Optional<pririvia.TlsSignatureSchemeID>)pririvia.TlsSignatureSchemeID.EcdsaSecp521r1Sha512);
		/// <summary>
		/// The six PSS instances, ed448 and the three brainpool instances are TLS 1.3 only. They
		/// are never available in TLS 1.2 and never SHA-1.
		/// </summary>
		private static readonly TlsSignatureScheme rsaPssRsaeSha256 = new TlsSignatureScheme("rsa_pss_rsae_sha256", pririvia.Optional<pririvia.Tls12SignatureAlgorithm>.None, (pririvia.Optional<pririvia.TlsSignatureSchemeID>)pririvia.TlsSignatureSchemeID.RsaPssRsaeSha256);
		private static readonly TlsSignatureScheme rsaPssRsaeSha384 = new TlsSignatureScheme("rsa_pss_rsae_sha384", pririvia.Optional<pririvia.Tls12SignatureAlgorithm>.None, (pririvia.Optional<pririvia.TlsSignatureSchemeID>)pririvia.TlsSignatureSchemeID.RsaPssRsaeSha384);
		private static readonly TlsSignatureScheme rsaPssRsaeSha512 = new TlsSignatureScheme("rsa_pss_rsae_sha512", pririvia.Optional<pririvia.Tls12SignatureAlgorithm>.None, (pririvia.Optional<pririvia.TlsSignatureSchemeID>)pririvia.TlsSignatureSchemeID.RsaPssRsaeSha512);
		private static readonly TlsSignatureScheme rsaPssPssSha256 = new TlsSignatureScheme("rsa_pss_pss_sha256", pririvia.Optional<pririvia.Tls12SignatureAlgorithm>.None, (pririvia.Optional<pririvia.TlsSignatureSchemeID>)pririvia.TlsSignatureSchemeID.RsaPssPssSha256);
		private static readonly TlsSignatureScheme rsaPssPssSha384 = new TlsSignatureScheme("rsa_pss_pss_sha384", pririvia.Optional<pririvia.Tls12SignatureAlgorithm>.None, (pririvia.Optional<pririvia.TlsSignatureSchemeID>)pririvia.TlsSignatureSchemeID.RsaPssPssSha384);
		private static readonly TlsSignatureScheme rsaPssPssSha512 = new TlsSignatureScheme("rsa_pss_pss_sha512", pririvia.Optional<pririvia.Tls12SignatureAlgorithm>.None, (pririvia.Optional<pririvia.TlsSignatureSchemeID>)pririvia.TlsSignatureSchemeID.RsaPssPssSha512);
		/// <summary>
		/// With code 513, ComputeIsSha1 gives true. The codes 514 and 515 for dsa_sha1 and
		/// ecdsa_sha1 also match, so these three are the predefined instances with IsSha1 set.
		/// </summary>
		private static readonly TlsSignatureScheme rsaPkcs1Sha1 = new TlsSignatureScheme("rsa_pkcs1_sha1", (pririvia.Optional<pririvia.Tls12SignatureAlgorithm>)(pririvia.Tls12SignatureAlgorithm)513, (pririvia.Optional<pririvia.TlsSignatureSchemeID>)pririvia.TlsSignatureSchemeID.RsaPkcs1Sha1);
		private static readonly TlsSignatureScheme ed25519 = new TlsSignatureScheme("ed25519", (pririvia.Optional<pririvia.Tls12SignatureAlgorithm>)(pririvia.Tls12SignatureAlgorithm)2055, (pririvia.Optional<pririvia.TlsSignatureSchemeID>)pririvia.TlsSignatureSchemeID.Ed25519);
		private static readonly TlsSignatureScheme ed448 = new TlsSignatureScheme("ed448", pririvia.Optional<pririvia.Tls12SignatureAlgorithm>.None, (pririvia.Optional<pririvia.TlsSignatureSchemeID>)pririvia.TlsSignatureSchemeID.Ed448);
		private static readonly TlsSignatureScheme ecdsaSha1 = new TlsSignatureScheme("ecdsa_sha1", (pririvia.Optional<pririvia.Tls12SignatureAlgorithm>)(pririvia.Tls12SignatureAlgorithm)515, (pririvia.Optional<pririvia.TlsSignatureSchemeID>)pririvia.TlsSignatureSchemeID.EcdsaSha1);
		/// <summary>
		/// TLS 1.2 only: IsAvailableInTLS13 is always false and IsBrainpool returns false.
		/// </summary>
		private static readonly TlsSignatureScheme dsaSha1 = new TlsSignatureScheme("dsa_sha1", (pririvia.Optional<pririvia.Tls12SignatureAlgorithm>)(pririvia.Tls12SignatureAlgorithm)514, pririvia.Optional<pririvia.TlsSignatureSchemeID>.None);
		private static readonly TlsSignatureScheme ecdsaBrainpoolP256r1Sha256 = new TlsSignatureScheme("ecdsa_brainpoolP256r1tls13_sha256", pririvia.Optional<pririvia.Tls12SignatureAlgorithm>.None, (pririvia.Optional<pririvia.TlsSignatureSchemeID>)pririvia.TlsSignatureSchemeID.EcdsaBrainpoolP256r1Tls13Sha256);
		private static readonly TlsSignatureScheme ecdsaBrainpoolP384r1Sha384 = new TlsSignatureScheme("ecdsa_brainpoolP384r1tls13_sha384", pririvia.Optional<pririvia.Tls12SignatureAlgorithm>.None, (pririvia.Optional<pririvia.TlsSignatureSchemeID>)pririvia.TlsSignatureSchemeID.EcdsaBrainpoolP384r1Tls13Sha384);
		private static readonly TlsSignatureScheme ecdsaBrainpoolP512r1Sha512 = new TlsSignatureScheme("ecdsa_brainpoolP512r1tls13_sha512", pririvia.Optional<pririvia.Tls12SignatureAlgorithm>.None, (pririvia.Optional<pririvia.TlsSignatureSchemeID>)pririvia.TlsSignatureSchemeID.EcdsaBrainpoolP512r1Tls13Sha512);
		private static readonly TlsSignatureScheme mldsa44 = new TlsSignatureScheme("mldsa44", (pririvia.Optional<pririvia.Tls12SignatureAlgorithm>)(pririvia.Tls12SignatureAlgorithm)2308, (pririvia.Optional<pririvia.TlsSignatureSchemeID>)pririvia.TlsSignatureSchemeID.MLDsa44);
		private static readonly TlsSignatureScheme mldsa65 = new TlsSignatureScheme("mldsa65", (pririvia.Optional<pririvia.Tls12SignatureAlgorithm>)(pririvia.Tls12SignatureAlgorithm)2309, (pririvia.Optional<pririvia.TlsSignatureSchemeID>)pririvia.TlsSignatureSchemeID.MLDsa65);
		private static readonly TlsSignatureScheme mldsa87 = new TlsSignatureScheme("mldsa87", (pririvia.Optional<pririvia.Tls12SignatureAlgorithm>)(pririvia.Tls12SignatureAlgorithm)2310, (pririvia.Optional<pririvia.TlsSignatureSchemeID>)pririvia.TlsSignatureSchemeID.MLDsa87);
	}
}
