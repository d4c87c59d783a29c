/*
 * Declares session-state, segment-reader and receiver contracts shared by the protocol layers,
 * plus a table of dotted object identifiers naming hash, signature, cipher, curve, key-derivation
 * and attribute algorithms found in encoded keys and certificates. Code matches parsed identifier
 * strings against these constants to choose an algorithm, so each value must agree character for
 * character. Because the identifiers are const, their values are copied into every use at compile
 * time.
 */
using System;
using System.Threading.Tasks;
using Rebex.Security.Certificates;
using Rebex.Net;
using Rebex.Security.Cryptography.Pkcs;

namespace pririvia
{
	/// <summary>
	/// Values rise from None to Closed in lifecycle order, so a comparison such as stage &gt;=
	/// Closing covers both closing states.
	/// </summary>
	internal enum ProtocolStage
	{
		None = 0,
		Negotiating = 1,
		Established = 2,
		Closing = 3,
		Closed = 4
	}

	/// <summary>
	/// Receives a window over an array; code taking an ArraySegment must honor its Offset and
	/// Count, because the underlying array can be larger than the window.
	/// </summary>
	internal delegate int SegmentReader<T>(ArraySegment<T> segment);

	/// <summary>
	/// Adds an awaitable receive for a byte segment to the inherited contracts; being IDisposable,
	/// the receiver has to be disposed by whoever owns it.
	/// </summary>
	internal interface IAsyncReceiver : dttlb, IDisposable, ytzxs
	{
		Task<int> ReceiveAsync(ArraySegment<byte> data);
	}

	/// <summary>
	/// Pairs an Attach step with an asynchronous close; the bool passed to CloseAsync is the
	/// caller's force choice, and the returned Task lets the caller await the close.
	/// </summary>
	internal interface IChannelController
	{
		void Attach(mtcmg target);

		Task CloseAsync(bool force);
	}

	/// <summary>
	/// Each value is an ASN.1 object identifier written as dot-separated decimal arcs; matching is
	/// by exact string, so "1.3.132.0.34" and "1.3.132.0.034" would not match.
	/// </summary>
	internal static class ObjectIdentifiers
	{
		public const string DesEde3Cbc = "1.2.840.113549.3.7";

		public const string DesCbc = "1.3.14.3.2.7";

		public const string Rc2Cbc = "1.2.840.113549.3.2";

		public const string Rc4 = "1.2.840.113549.3.4";

		public const string Dsa = "1.2.840.10040.4.1";

		public const string DsaWithSha1 = "1.2.840.10040.4.3";

		public const string Md4 = "1.2.840.113549.2.4";

		public const string Md5 = "1.2.840.113549.2.5";

		public const string Sha1 = "1.3.14.3.2.26";

		public const string HmacWithSha1 = "1.2.840.113549.2.7";

		public const string HmacWithSha224 = "1.2.840.113549.2.8";

		public const string HmacWithSha256 = "1.2.840.113549.2.9";

		public const string HmacWithSha384 = "1.2.840.113549.2.10";

		public const string HmacWithSha512 = "1.2.840.113549.2.11";

		public const string Sha224 = "2.16.840.1.101.3.4.2.4";

		public const string Sha256 = "2.16.840.1.101.3.4.2.1";

		public const string Sha384 = "2.16.840.1.101.3.4.2.2";

		public const string Sha512 = "2.16.840.1.101.3.4.2.3";

		public const string Enterprise51682Algorithm = "1.3.6.1.4.1.51682.42.1";

		public const string Enterprise51682Key1 = "1.3.6.1.4.1.51682.84.1";

		public const string Enterprise51682Key2 = "1.3.6.1.4.1.51682.84.2";

		public const string RsaEncryption = "1.2.840.113549.1.1.1";

		public const string Md2WithRsa = "1.2.840.113549.1.1.2";

		public const string Md4WithRsa = "1.2.840.113549.1.1.3";

		public const string Md5WithRsa = "1.2.840.113549.1.1.4";

		public const string Sha1WithRsa = "1.2.840.113549.1.1.5";

		/// <summary>
		/// The PSS identifier names only the scheme; its hash and mask generation (see Mgf1) travel
		/// in separate algorithm parameters.
		/// </summary>
		public const string RsaPss = "1.2.840.113549.1.1.10";

		public const string RsaOaep = "1.2.840.113549.1.1.7";

		public const string RsaPssShake128 = "1.3.6.1.5.5.7.6.30";

		public const string RsaPssShake256 = "1.3.6.1.5.5.7.6.31";

		public const string Sha256WithRsa = "1.2.840.113549.1.1.11";

		public const string Sha384WithRsa = "1.2.840.113549.1.1.12";

		public const string Sha512WithRsa = "1.2.840.113549.1.1.13";

		public const string Sha224WithRsa = "1.2.840.113549.1.1.14";

		public const string GnuEd25519 = "1.3.6.1.4.1.11591.15.1";

		public const string X25519 = "1.3.101.110";

		public const string Ed25519 = "1.3.101.112";

		public const string Ed448 = "1.3.101.113";

		/// <summary>
		/// EcdsaWithSha1 sits under arc 4.1 while the SHA-2 variants sit under 4.3, so the whole
		/// set cannot be matched by one shared prefix.
		/// </summary>
		public const string EcdsaWithSha1 = "1.2.840.10045.4.1";

		public const string EcdsaWithSha224 = "1.2.840.10045.4.3.1";

		public const string EcdsaWithSha256 = "1.2.840.10045.4.3.2";

		public const string EcdsaWithSha384 = "1.2.840.10045.4.3.3";

		public const string EcdsaWithSha512 = "1.2.840.10045.4.3.4";

		public const string EcdsaShake128 = "1.3.6.1.5.5.7.6.32";

		public const string EcdsaShake256 = "1.3.6.1.5.5.7.6.33";

		public const string EcPublicKey = "1.2.840.10045.2.1";

		public const string Aes128Cbc = "2.16.840.1.101.3.4.1.2";

		public const string Aes192Cbc = "2.16.840.1.101.3.4.1.22";

		public const string Aes256Cbc = "2.16.840.1.101.3.4.1.42";

		public const string Aes128Gcm = "2.16.840.1.101.3.4.1.6";

		public const string Aes192Gcm = "2.16.840.1.101.3.4.1.26";

		public const string Aes256Gcm = "2.16.840.1.101.3.4.1.46";

		public const string ChaCha20Poly1305 = "1.2.840.113549.1.9.16.3.18";

		public const string TwofishCbc = "1.3.6.1.4.1.25258.3.3";

		public const string Enterprise25258Algorithm2_5 = "1.3.6.1.4.1.25258.3.2.5";

		public const string Enterprise25258Algorithm102 = "1.3.6.1.4.1.25258.3.102";

		public const string BlowfishEcb = "1.3.6.1.4.1.3029.1.1.1";

		public const string BlowfishCbc = "1.3.6.1.4.1.3029.1.1.2";

		public const string BlowfishCfb = "1.3.6.1.4.1.3029.1.1.3";

		public const string BlowfishOfb = "1.3.6.1.4.1.3029.1.1.4";

		public const string MlKem512 = "2.16.840.1.101.3.4.4.1";

		public const string MlKem768 = "2.16.840.1.101.3.4.4.2";

		public const string MlKem1024 = "2.16.840.1.101.3.4.4.3";

		public const string MlDsa44 = "2.16.840.1.101.3.4.3.17";

		public const string MlDsa65 = "2.16.840.1.101.3.4.3.18";

		public const string MlDsa87 = "2.16.840.1.101.3.4.3.19";

		/// <summary>
		/// NistP256 and Secp256R1 hold the same string, as do the P384/Secp384R1 and P521/Secp521R1
		/// pairs, so both names of a pair cannot be case labels in one switch, and a lookup by
		/// value cannot tell them apart.
		/// </summary>
		public const string NistP256 = "1.2.840.10045.3.1.7";

		public const string NistP384 = "1.3.132.0.34";

		public const string NistP521 = "1.3.132.0.35";

		public const string BrainpoolP256R1 = "1.3.36.3.3.2.8.1.1.7";

		public const string BrainpoolP384R1 = "1.3.36.3.3.2.8.1.1.11";

		public const string BrainpoolP512R1 = "1.3.36.3.3.2.8.1.1.13";

		public const string Secp256K1 = "1.3.132.0.10";

		public const string Secp256R1 = "1.2.840.10045.3.1.7";

		public const string Secp384R1 = "1.3.132.0.34";

		public const string Secp521R1 = "1.3.132.0.35";

		/// <summary>
		/// Mgf1 and PSpecified appear as parameters inside the RSA-PSS and RSA-OAEP structures, not
		/// as top-level algorithms.
		/// </summary>
		public const string Mgf1 = "1.2.840.113549.1.1.8";

		public const string PSpecified = "1.2.840.113549.1.1.9";

		public const string ContentType = "1.2.840.113549.1.9.3";

		public const string TimestampTokenInfo = "1.2.840.113549.1.9.16.1.4";

		/// <summary>
		/// Password-based encryption: the 1.5.x arcs are the PKCS#5 schemes and the 1.12.1.x arcs
		/// the PKCS#12 ones, each fixing hash and cipher in a single identifier.
		/// </summary>
		public const string PbeWithMd5AndDesCbc = "1.2.840.113549.1.5.3";

		public const string PbeWithMd5AndRc2Cbc = "1.2.840.113549.1.5.6";

		public const string PbeWithSha1AndDesCbc = "1.2.840.113549.1.5.10";

		public const string PbeWithSha1AndRc2Cbc = "1.2.840.113549.1.5.11";

		public const string PbeWithSha1And128BitRc4 = "1.2.840.113549.1.12.1.1";

		public const string PbeWithSha1And40BitRc4 = "1.2.840.113549.1.12.1.2";

		public const string PbeWithSha1And128BitRc2Cbc = "1.2.840.113549.1.12.1.5";

		public const string PbeWithSha1And40BitRc2Cbc = "1.2.840.113549.1.12.1.6";

		public const string PbeWithSha1And3KeyTripleDesCbc = "1.2.840.113549.1.12.1.3";

		public const string PbeWithSha1And2KeyTripleDesCbc = "1.2.840.113549.1.12.1.4";

		public const string ExtendedKeyUsage = "2.5.29.37";
	}
}
