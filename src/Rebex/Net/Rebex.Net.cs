/*
 * Public and internal enums that configure and describe TLS connections: which cipher suites,
 * curves and protocol versions a caller allows, how key exchange and MAC algorithms are named, and
 * the codes sent on the wire. The public flag enums let a caller combine choices with bitwise OR.
 * TlsCipherSuiteId and TlsProtocol carry the numbers used in handshake messages, so code must
 * translate between a flag bit and its wire code rather than use one value as the other.
 */
using System;

namespace Rebex.Net
{
	/// <summary>
	/// Each single suite takes one bit of a 64-bit long, so a selection is an OR of members and
	/// membership is tested with (value &amp; suite) != 0. The bit order does not follow the wire
	/// codes: RSA_WITH_AES_128_CBC_SHA is bit 9 (512) here but code 47 in TlsCipherSuiteId.
	/// </summary>
	[Flags]
	public enum TlsCipherSuite : long
	{
		None = 0L,
		RSA_EXPORT_WITH_RC4_40_MD5 = 1L,
		RSA_WITH_RC4_128_MD5 = 2L,
		RSA_WITH_RC4_128_SHA = 4L,
		RSA_EXPORT_WITH_RC2_CBC_40_MD5 = 8L,
		RSA_EXPORT_WITH_DES40_CBC_SHA = 16L,
		RSA_WITH_DES_CBC_SHA = 32L,
		RSA_WITH_3DES_EDE_CBC_SHA = 64L,
		RSA_EXPORT1024_WITH_DES_CBC_SHA = 128L,
		RSA_EXPORT1024_WITH_RC4_56_SHA = 256L,
		RSA_WITH_AES_128_CBC_SHA = 512L,
		RSA_WITH_AES_256_CBC_SHA = 1024L,
		DHE_DSS_EXPORT_WITH_DES40_CBC_SHA = 2048L,
		DHE_DSS_WITH_DES_CBC_SHA = 4096L,
		DHE_DSS_WITH_3DES_EDE_CBC_SHA = 8192L,
		DHE_DSS_WITH_AES_128_CBC_SHA = 16384L,
		DHE_DSS_WITH_AES_256_CBC_SHA = 32768L,
		DHE_DSS_EXPORT1024_WITH_DES_CBC_SHA = 65536L,
		DHE_DSS_EXPORT1024_WITH_RC4_56_SHA = 131072L,
		DHE_DSS_WITH_RC4_128_SHA = 262144L,
		DHE_RSA_EXPORT_WITH_DES40_CBC_SHA = 524288L,
		DHE_RSA_WITH_DES_CBC_SHA = 1048576L,
		DHE_RSA_WITH_3DES_EDE_CBC_SHA = 2097152L,
		DHE_RSA_WITH_AES_128_CBC_SHA = 4194304L,
		DHE_RSA_WITH_AES_256_CBC_SHA = 8388608L,
		RSA_WITH_AES_128_CBC_SHA256 = 16777216L,
		RSA_WITH_AES_256_CBC_SHA256 = 33554432L,
		DHE_DSS_WITH_AES_128_CBC_SHA256 = 67108864L,
		DHE_RSA_WITH_AES_128_CBC_SHA256 = 134217728L,
		DHE_DSS_WITH_AES_256_CBC_SHA256 = 268435456L,
		DHE_RSA_WITH_AES_256_CBC_SHA256 = 536870912L,
		ECDHE_RSA_WITH_AES_128_CBC_SHA = 1073741824L,
		/// <summary>
		/// From here values exceed int range (2147483648 is 2^31), which is why the enum is backed
		/// by long; casting a selection to int would drop these suites.
		/// </summary>
		ECDHE_RSA_WITH_AES_256_CBC_SHA = 2147483648L,
		ECDHE_RSA_WITH_AES_128_CBC_SHA256 = 4294967296L,
		ECDHE_RSA_WITH_AES_256_CBC_SHA384 = 8589934592L,
		ECDHE_RSA_WITH_3DES_EDE_CBC_SHA = 17179869184L,
		ECDHE_RSA_WITH_RC4_128_SHA = 34359738368L,
		ECDHE_ECDSA_WITH_AES_128_CBC_SHA = 68719476736L,
		ECDHE_ECDSA_WITH_AES_256_CBC_SHA = 137438953472L,
		ECDHE_ECDSA_WITH_AES_128_CBC_SHA256 = 274877906944L,
		ECDHE_ECDSA_WITH_AES_256_CBC_SHA384 = 549755813888L,
		ECDHE_ECDSA_WITH_3DES_EDE_CBC_SHA = 1099511627776L,
		ECDHE_ECDSA_WITH_RC4_128_SHA = 2199023255552L,
		RSA_WITH_AES_128_GCM_SHA256 = 4398046511104L,
		RSA_WITH_AES_256_GCM_SHA384 = 8796093022208L,
		DHE_RSA_WITH_AES_128_GCM_SHA256 = 17592186044416L,
		DHE_RSA_WITH_AES_256_GCM_SHA384 = 35184372088832L,
		DHE_DSS_WITH_AES_128_GCM_SHA256 = 70368744177664L,
		DHE_DSS_WITH_AES_256_GCM_SHA384 = 140737488355328L,
		ECDHE_ECDSA_WITH_AES_128_GCM_SHA256 = 281474976710656L,
		ECDHE_ECDSA_WITH_AES_256_GCM_SHA384 = 562949953421312L,
		ECDHE_RSA_WITH_AES_128_GCM_SHA256 = 1125899906842624L,
		ECDHE_RSA_WITH_AES_256_GCM_SHA384 = 2251799813685248L,
		ECDHE_RSA_WITH_CHACHA20_POLY1305_SHA256 = 4503599627370496L,
		ECDHE_ECDSA_WITH_CHACHA20_POLY1305_SHA256 = 288230376151711744L,
		DHE_RSA_WITH_CHACHA20_POLY1305_SHA256 = 576460752303423488L,
		DH_anon_WITH_RC4_128_MD5 = 4611686018427387904L,
		DH_anon_WITH_3DES_EDE_CBC_SHA = 2305843009213693952L,
		DH_anon_WITH_DES_CBC_SHA = 1152921504606846976L,
		DH_anon_WITH_AES_256_CBC_SHA256 = 144115188075855872L,
		DH_anon_WITH_AES_128_CBC_SHA256 = 36028797018963968L,
		DH_anon_WITH_AES_128_CBC_SHA = 18014398509481984L,
		DH_anon_WITH_AES_256_CBC_SHA = 9007199254740992L,
		/// <summary>
		/// Common through All are preset masks built from several single bits rather than suites of
		/// their own, so ToString on a selection may print a preset name instead of a list of
		/// suites.
		/// </summary>
		Common = 296969503948932608L,
		Fast = 4236156359147520L,
		Secure = 873482823430832128L,
		Weak = 2333077039631885888L,
		Vulnerable = 5764609756419267007L,
		Anonymous = 8277616115106971648L,
		All = 873698327709876223L
	}

	/// <summary>
	/// Two-byte suite codes as sent in hello messages; 49199 is 0xC02F, whose high byte 0xC0 places
	/// it in the elliptic-curve range.
	/// </summary>
	internal enum TlsCipherSuiteId
	{
		NULL = 0,
		RSA_EXPORT_WITH_RC4_40_MD5 = 3,
		RSA_WITH_RC4_128_MD5 = 4,
		RSA_WITH_RC4_128_SHA = 5,
		RSA_EXPORT_WITH_RC2_CBC_40_MD5 = 6,
		RSA_EXPORT_WITH_DES40_CBC_SHA = 8,
		RSA_WITH_DES_CBC_SHA = 9,
		RSA_WITH_3DES_EDE_CBC_SHA = 10,
		RSA_WITH_AES_128_CBC_SHA = 47,
		RSA_WITH_AES_256_CBC_SHA = 53,
		RSA_EXPORT1024_WITH_DES_CBC_SHA = 98,
		RSA_EXPORT1024_WITH_RC4_56_SHA = 100,
		RSA_WITH_AES_128_CBC_SHA256 = 60,
		RSA_WITH_AES_256_CBC_SHA256 = 61,
		RSA_WITH_AES_128_GCM_SHA256 = 156,
		RSA_WITH_AES_256_GCM_SHA384 = 157,
		DHE_RSA_EXPORT_WITH_DES40_CBC_SHA = 20,
		DHE_RSA_WITH_DES_CBC_SHA = 21,
		DHE_RSA_WITH_3DES_EDE_CBC_SHA = 22,
		DHE_RSA_WITH_AES_128_CBC_SHA = 51,
		DHE_RSA_WITH_AES_256_CBC_SHA = 57,
		DHE_RSA_WITH_AES_128_CBC_SHA256 = 103,
		DHE_RSA_WITH_AES_256_CBC_SHA256 = 107,
		DHE_RSA_WITH_AES_128_GCM_SHA256 = 158,
		DHE_RSA_WITH_AES_256_GCM_SHA384 = 159,
		DHE_DSS_WITH_AES_128_GCM_SHA256 = 162,
		DHE_DSS_WITH_AES_256_GCM_SHA384 = 163,
		ECDHE_ECDSA_WITH_RC4_128_SHA = 49159,
		ECDHE_ECDSA_WITH_3DES_EDE_CBC_SHA = 49160,
		ECDHE_ECDSA_WITH_AES_128_CBC_SHA = 49161,
		ECDHE_ECDSA_WITH_AES_256_CBC_SHA = 49162,
		ECDHE_ECDSA_WITH_AES_128_CBC_SHA256 = 49187,
		ECDHE_ECDSA_WITH_AES_256_CBC_SHA384 = 49188,
		ECDHE_ECDSA_WITH_AES_128_GCM_SHA256 = 49195,
		ECDHE_ECDSA_WITH_AES_256_GCM_SHA384 = 49196,
		ECDHE_RSA_WITH_RC4_128_SHA = 49169,
		ECDHE_RSA_WITH_3DES_EDE_CBC_SHA = 49170,
		ECDHE_RSA_WITH_AES_128_CBC_SHA = 49171,
		ECDHE_RSA_WITH_AES_256_CBC_SHA = 49172,
		ECDHE_RSA_WITH_AES_128_CBC_SHA256 = 49191,
		ECDHE_RSA_WITH_AES_256_CBC_SHA384 = 49192,
		ECDHE_RSA_WITH_AES_128_GCM_SHA256 = 49199,
		ECDHE_RSA_WITH_AES_256_GCM_SHA384 = 49200,
		ECDHE_RSA_WITH_CHACHA20_POLY1305_SHA256 = 52392,
		ECDHE_ECDSA_WITH_CHACHA20_POLY1305_SHA256 = 52393,
		DHE_RSA_WITH_CHACHA20_POLY1305_SHA256 = 52394,
		DHE_DSS_EXPORT_WITH_DES40_CBC_SHA = 17,
		DHE_DSS_WITH_DES_CBC_SHA = 18,
		DHE_DSS_WITH_3DES_EDE_CBC_SHA = 19,
		DHE_DSS_WITH_AES_128_CBC_SHA = 50,
		DHE_DSS_WITH_AES_256_CBC_SHA = 56,
		DHE_DSS_EXPORT1024_WITH_DES_CBC_SHA = 99,
		DHE_DSS_EXPORT1024_WITH_RC4_56_SHA = 101,
		DHE_DSS_WITH_RC4_128_SHA = 102,
		DHE_DSS_WITH_AES_128_CBC_SHA256 = 64,
		DHE_DSS_WITH_AES_256_CBC_SHA256 = 106,
		DH_anon_WITH_RC4_128_MD5 = 24,
		DH_anon_WITH_DES_CBC_SHA = 26,
		DH_anon_WITH_3DES_EDE_CBC_SHA = 27,
		DH_anon_WITH_AES_128_CBC_SHA = 52,
		DH_anon_WITH_AES_256_CBC_SHA = 58,
		DH_anon_WITH_AES_128_CBC_SHA256 = 108,
		DH_anon_WITH_AES_256_CBC_SHA256 = 109,
		/// <summary>
		/// 255 (0x00FF) is a signaling value listed among offered suites to announce secure
		/// renegotiation support; it never names a cipher that can be negotiated.
		/// </summary>
		EMPTY_RENEGOTIATION_INFO_SCSV = 255
	}

	public enum TlsCompressionMethod
	{
		None = 0
	}

	public enum TlsConnectionEnd
	{
		None = 0,
		Server = 1,
		Client = 2
	}

	internal enum TlsDebugEventGroup
	{
		Info = 0,
		HandshakeMessage = 1,
		Alert = 2,
		StateChange = 3,
		CipherSpec = 4
	}

	/// <summary>
	/// Curves are single bits of a long; All is 549755813887, which is 2^39 − 1, so it sets the
	/// seven named bits plus higher bits that have no member.
	/// </summary>
	[Flags]
	public enum TlsEllipticCurve : long
	{
		None = 0L,
		NistP256 = 1L,
		NistP384 = 2L,
		NistP521 = 4L,
		BrainpoolP256R1 = 8L,
		BrainpoolP384R1 = 16L,
		BrainpoolP512R1 = 32L,
		Curve25519 = 64L,
		All = 549755813887L
	}

	/// <summary>
	/// Plain ECDHE, DHE and ECDHE_MLKEM name only the key exchange, with no signature algorithm
	/// attached, unlike the RSA, DSS and ECDSA variants.
	/// </summary>
	public enum TlsKeyExchangeAlgorithm
	{
		None = 0,
		RSA = 1,
		DHE_RSA = 2,
		DHE_DSS = 3,
		DH_anon = 4,
		ECDHE_RSA = 5,
		ECDHE_ECDSA = 6,
		ECDHE = 7,
		DHE = 8,
		ECDHE_MLKEM = 9
	}

	public enum TlsMacAlgorithm
	{
		None = 0,
		MD5 = 1,
		SHA1 = 2,
		SHA256 = 3,
		SHA384 = 4
	}

	/// <summary>
	/// Values are the two-byte version field, major byte then minor: 771 is 0x0303, major 3 and
	/// minor 3, which is TLS 1.2.
	/// </summary>
	public enum TlsProtocol
	{
		None = 0,
		SSL30 = 768,
		TLS10 = 769,
		TLS11 = 770,
		TLS12 = 771,
		TLS13 = 772
	}

	/// <summary>
	/// Bit flags for allowed versions, unlike TlsProtocol, which holds one wire value; Any is 24,
	/// the OR of TLS12 (8) and TLS13 (16), so it leaves SSL30, TLS10 and TLS11 unset.
	/// </summary>
	[Flags]
	public enum TlsVersion
	{
		None = 0,
		SSL30 = 1,
		TLS10 = 2,
		TLS11 = 4,
		TLS12 = 8,
		TLS13 = 16,
		Any = 24
	}

	/// <summary>
	/// Ascii is 0, so a field left at its default value selects Ascii.
	/// </summary>
	public enum TransferType
	{
		Ascii = 0,
		Binary = 1
	}
}
