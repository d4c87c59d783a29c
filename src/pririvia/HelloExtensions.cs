/*
 * Writes TLS hello extensions into a PacketStream and provides checks for Diffie-Hellman values
 * and elliptic curves. The extensions that carry a list, signature algorithms and supported
 * groups, first write a placeholder for their two length fields, then the entries, then move the
 * stream position back to fill in the lengths and forward again to the end. WriteSupportedGroups
 * also emits ec_point_formats and removes its own output when no group is usable, whereas
 * WriteSignatureAlgorithms throws in that case. The curve helpers link NamedCurve values to
 * certificate OIDs, sizes and descriptions, and decide whether the platform's ECDH can use a curve
 * with a given protocol.
 */
using System;
using Rebex.Security.Certificates;
// ReSharper disable CheckNamespace, UnusedMember.Global, MemberCanBePrivate.Global

namespace pririvia
{
	internal static partial class HelloExtensions
	{
		public static void WriteExtendedMasterSecret(PacketStream writer)
		{
			// An empty extension carries only its type and a zero length, with no body.
			writer.WriteUInt16(23); // extension type (extended_master_secret)
			writer.WriteUInt16(0); // extension length
		}

		public static void WriteRenegotiationInfo(PacketStream writer, byte[] clientVerifyData, byte[] serverVerifyData)
		{
			// A null array counts as zero bytes, so null for both gives the empty form: type
			// 65281, length 1, inner length 0. With two 12-byte verify values the inner length is
			// 24 and the extension length 25, the extra byte being the one-byte inner length
			// field.
			int length = (clientVerifyData != null ? clientVerifyData.Length : 0) + (serverVerifyData != null ? serverVerifyData.Length : 0);

			// extension type (renegotiation_info)
			writer.WriteUInt16(65281);
			// extension length
			writer.WriteUInt16((ushort)(length + 1));
			// renegotiated connection length
			writer.zzlll((byte)length);

			// client verify data
			if (clientVerifyData != null)
				writer.WriteBytes(clientVerifyData);

			// server verify data
			if (serverVerifyData != null)
				writer.WriteBytes(serverVerifyData);
		}

		public static void WriteSignatureAlgorithms(PacketStream writer, Rebex.Net.TlsParameters parameters, Rebex.Net.TlsCipherSuite suites)
		{
			// extension type 13
			writer.WriteUInt16(13);

			// skip extension length
			int position = writer.nkkoq;
			// Four zero bytes reserve room for the 16-bit extension length and the 16-bit list
			// length, which are filled in once the count is known.
			writer.WriteUInt32(0);

			int count = 0;
			// Maps each Tls12SignatureAlgorithm to a TlsSignatureScheme; keys missing from it are
			// left out of the list.
			var dict = parameters.txdpo().ntnhz;

			// Each flag is set when the offered suites include at least one suite of that
			// certificate key family, so schemes that no offered suite could use are not
			// advertised.
			bool rsaSupported = ((suites & (
				Rebex.Net.TlsCipherSuite.RSA_EXPORT_WITH_RC4_40_MD5 |
				Rebex.Net.TlsCipherSuite.RSA_WITH_RC4_128_MD5 |
				Rebex.Net.TlsCipherSuite.RSA_WITH_RC4_128_SHA |
				Rebex.Net.TlsCipherSuite.RSA_EXPORT_WITH_RC2_CBC_40_MD5 |
				Rebex.Net.TlsCipherSuite.RSA_EXPORT_WITH_DES40_CBC_SHA |
				Rebex.Net.TlsCipherSuite.RSA_WITH_DES_CBC_SHA |
				Rebex.Net.TlsCipherSuite.RSA_WITH_3DES_EDE_CBC_SHA |
				Rebex.Net.TlsCipherSuite.RSA_EXPORT1024_WITH_DES_CBC_SHA |
				Rebex.Net.TlsCipherSuite.RSA_EXPORT1024_WITH_RC4_56_SHA |
				Rebex.Net.TlsCipherSuite.RSA_WITH_AES_128_CBC_SHA |
				Rebex.Net.TlsCipherSuite.RSA_WITH_AES_256_CBC_SHA |
				Rebex.Net.TlsCipherSuite.DHE_RSA_EXPORT_WITH_DES40_CBC_SHA |
				Rebex.Net.TlsCipherSuite.DHE_RSA_WITH_DES_CBC_SHA |
				Rebex.Net.TlsCipherSuite.DHE_RSA_WITH_3DES_EDE_CBC_SHA |
				Rebex.Net.TlsCipherSuite.DHE_RSA_WITH_AES_128_CBC_SHA |
				Rebex.Net.TlsCipherSuite.DHE_RSA_WITH_AES_256_CBC_SHA |
				Rebex.Net.TlsCipherSuite.RSA_WITH_AES_128_CBC_SHA256 |
				Rebex.Net.TlsCipherSuite.RSA_WITH_AES_256_CBC_SHA256 |
				Rebex.Net.TlsCipherSuite.DHE_RSA_WITH_AES_128_CBC_SHA256 |
				Rebex.Net.TlsCipherSuite.DHE_RSA_WITH_AES_256_CBC_SHA256 |
				Rebex.Net.TlsCipherSuite.ECDHE_RSA_WITH_AES_128_CBC_SHA |
				Rebex.Net.TlsCipherSuite.ECDHE_RSA_WITH_AES_256_CBC_SHA |
				Rebex.Net.TlsCipherSuite.ECDHE_RSA_WITH_AES_128_CBC_SHA256 |
				Rebex.Net.TlsCipherSuite.ECDHE_RSA_WITH_AES_256_CBC_SHA384 |
				Rebex.Net.TlsCipherSuite.ECDHE_RSA_WITH_3DES_EDE_CBC_SHA |
				Rebex.Net.TlsCipherSuite.ECDHE_RSA_WITH_RC4_128_SHA |
				Rebex.Net.TlsCipherSuite.RSA_WITH_AES_128_GCM_SHA256 |
				Rebex.Net.TlsCipherSuite.RSA_WITH_AES_256_GCM_SHA384 |
				Rebex.Net.TlsCipherSuite.DHE_RSA_WITH_AES_128_GCM_SHA256 |
				Rebex.Net.TlsCipherSuite.DHE_RSA_WITH_AES_256_GCM_SHA384 |
				Rebex.Net.TlsCipherSuite.ECDHE_RSA_WITH_AES_128_GCM_SHA256 |
				Rebex.Net.TlsCipherSuite.ECDHE_RSA_WITH_AES_256_GCM_SHA384 |
				Rebex.Net.TlsCipherSuite.ECDHE_RSA_WITH_CHACHA20_POLY1305_SHA256 |
				Rebex.Net.TlsCipherSuite.DHE_RSA_WITH_CHACHA20_POLY1305_SHA256
			)) != 0);

			bool dsaSupported = ((suites & (
				Rebex.Net.TlsCipherSuite.DHE_DSS_EXPORT_WITH_DES40_CBC_SHA |
				Rebex.Net.TlsCipherSuite.DHE_DSS_WITH_DES_CBC_SHA |
				Rebex.Net.TlsCipherSuite.DHE_DSS_WITH_3DES_EDE_CBC_SHA |
				Rebex.Net.TlsCipherSuite.DHE_DSS_WITH_AES_128_CBC_SHA |
				Rebex.Net.TlsCipherSuite.DHE_DSS_WITH_AES_256_CBC_SHA |
				Rebex.Net.TlsCipherSuite.DHE_DSS_EXPORT1024_WITH_DES_CBC_SHA |
				Rebex.Net.TlsCipherSuite.DHE_DSS_EXPORT1024_WITH_RC4_56_SHA |
				Rebex.Net.TlsCipherSuite.DHE_DSS_WITH_RC4_128_SHA |
				Rebex.Net.TlsCipherSuite.DHE_DSS_WITH_AES_128_CBC_SHA256 |
				Rebex.Net.TlsCipherSuite.DHE_DSS_WITH_AES_256_CBC_SHA256 |
				Rebex.Net.TlsCipherSuite.DHE_DSS_WITH_AES_128_GCM_SHA256 |
				Rebex.Net.TlsCipherSuite.DHE_DSS_WITH_AES_256_GCM_SHA384
			)) != 0);

			bool ecdsaSupported = ((suites & (
				Rebex.Net.TlsCipherSuite.ECDHE_ECDSA_WITH_AES_128_CBC_SHA |
				Rebex.Net.TlsCipherSuite.ECDHE_ECDSA_WITH_AES_256_CBC_SHA |
				Rebex.Net.TlsCipherSuite.ECDHE_ECDSA_WITH_AES_128_CBC_SHA256 |
				Rebex.Net.TlsCipherSuite.ECDHE_ECDSA_WITH_AES_256_CBC_SHA384 |
				Rebex.Net.TlsCipherSuite.ECDHE_ECDSA_WITH_3DES_EDE_CBC_SHA |
				Rebex.Net.TlsCipherSuite.ECDHE_ECDSA_WITH_RC4_128_SHA |
				Rebex.Net.TlsCipherSuite.ECDHE_ECDSA_WITH_AES_128_GCM_SHA256 |
				Rebex.Net.TlsCipherSuite.ECDHE_ECDSA_WITH_AES_256_GCM_SHA384 |
				Rebex.Net.TlsCipherSuite.ECDHE_ECDSA_WITH_CHACHA20_POLY1305_SHA256
			)) != 0);

			// Schemes are written in pairs, RSA before ECDSA at each step, with the DSA scheme
			// near the end; under TLS the list order is the order of preference given to the peer.
			if (rsaSupported)
				count += WriteSignatureScheme(Tls12SignatureAlgorithm.vdyfq, writer, dict);
			if (ecdsaSupported)
				count += WriteSignatureScheme(Tls12SignatureAlgorithm.rkgzz, writer, dict);

			if (rsaSupported)
				count += WriteSignatureScheme(Tls12SignatureAlgorithm.shgey, writer, dict);
			if (ecdsaSupported)
				count += WriteSignatureScheme(Tls12SignatureAlgorithm.lruwf, writer, dict);

			if (rsaSupported)
				count += WriteSignatureScheme(Tls12SignatureAlgorithm.dnmlh, writer, dict);
			if (ecdsaSupported)
				count += WriteSignatureScheme(Tls12SignatureAlgorithm.gqyjd, writer, dict);

			if (rsaSupported)
				count += WriteSignatureScheme(Tls12SignatureAlgorithm.gbems, writer, dict);
			if (ecdsaSupported)
				count += WriteSignatureScheme(Tls12SignatureAlgorithm.wsbdu, writer, dict);

			if (dsaSupported)
				count += WriteSignatureScheme(Tls12SignatureAlgorithm.dvmre, writer, dict);
			if (ecdsaSupported)
				count += WriteSignatureScheme(Tls12SignatureAlgorithm.fobql, writer, dict);

			// Zero results when no suite of the three families is offered, or when every matching
			// scheme is missing from the dictionary or not usable in TLS 1.2.
			if (count == 0)
			{
				throw new Rebex.Net.TlsException(tcpcj.xywjm, TlsAlertDescription.hnzfa, "All usable signature algorithms have been disabled.", null);
			}

			// fill extension length and list length
			int position2 = writer.nkkoq;
			writer.nkkoq = position;

			// Example: five schemes give a list length of 10 and an extension length of 12, the
			// extra 2 bytes being the list length field.
			writer.WriteUInt16((ushort)(count * 2 + 2)); // extension length
			writer.WriteUInt16((ushort)(count * 2)); // signature schemes length

			writer.nkkoq = position2;
		}

		/// <summary>
		/// Returns 1 after writing one 16-bit scheme code and 0 when key is not in dict or its
		/// scheme is not usable in TLS 1.2, so the caller can add the results into its count.
		/// </summary>
		private static int WriteSignatureScheme(Tls12SignatureAlgorithm key, PacketStream writer, System.Collections.Generic.Dictionary<Tls12SignatureAlgorithm, Rebex.Net.TlsSignatureScheme> dict)
		{
			var schemeNull = misic.kucbh(dict, key);
			if (schemeNull.IsEmpty)
				return 0;

			var scheme = schemeNull.GetValue();
			if (!scheme.IsAvailableInTLS12)
				return 0;

			writer.WriteUInt16((ushort)scheme.Tls12Algorithm.GetValue());
			return 1;
		}

		public static bool WriteSupportedGroups(PacketStream writer, Rebex.Net.TlsProtocol protocol, Rebex.Net.TlsParameters parameters)
		{
			// temporarily save position
			int tempPos = writer.nkkoq;

			// extension type 10
			writer.WriteUInt16(10);

			// skip extension length
			int position = writer.nkkoq;
			writer.WriteUInt32(0);

			int count = 0;
			// Offer order: Curve25519 first, then three NIST and three Brainpool curves, the same
			// values that GetCurveInfo describes.
			var supported = new[] { NamedCurve.cojnw, NamedCurve.xkbyb, NamedCurve.fwgcz, NamedCurve.lwiez, NamedCurve.nsgkr, NamedCurve.xiwtw, NamedCurve.oqkvp };

			// When ytyhn is set, P-521 is dropped only if Curve25519 was already written;
			// Curve25519 comes first in the array, so P-521 stays in the offer only when
			// Curve25519 is unavailable or ytyhn is false.
			bool skipP521 = parameters.ytyhn;

			bool x25519Added = false;

			foreach (var curve in supported)
			{
				// do not offer NIST P-521 once X25519 has been offered
				if (skipP521 && x25519Added && (curve == NamedCurve.lwiez))
					continue;

				// rgjwg filters each curve against the protocol and the parameters; skipped curves
				// are not counted.
				if (parameters.rgjwg(curve, protocol) == false)
					continue;

				if (curve == NamedCurve.cojnw)
					x25519Added = true;

				writer.WriteUInt16((ushort)curve);
				count++;
			}

			// fill extension length and list length
			int position2 = writer.nkkoq;
			writer.nkkoq = position;

			// Example: three groups give a list length of 6 and an extension length of 8.
			writer.WriteUInt16((ushort)(count * 2 + 2)); // extension length
			writer.WriteUInt16((ushort)(count * 2)); // curve list length

			writer.nkkoq = position2;

			// if no curves are supported, return false and remove this extension
			if (count == 0)
			{
				// tempPos was taken before the extension type, so resetting kmzrg to it takes out
				// the whole supported_groups extension, type and length fields included.
				writer.kmzrg = tempPos;
				return false;
			}

			// ec_point_formats is sent only when at least one group was offered, and lists the
			// single format 0.
			writer.WriteUInt16(11); // ec_point_formats extension
			writer.WriteUInt16(2); // extension length
			writer.zzlll(1); // formats list length
			writer.zzlll(0); // uncompressed

			return true;
		}

		public static void WriteAlpn(PacketStream writer, string[] alpn)
		{
			// Null or empty input writes nothing, so no empty extension is sent.
			if (alpn != null && alpn.Length > 0)
				ycfkp.neadq(writer, alpn);
		}

		public static void WriteServerName(PacketStream writer, string serverName)
		{
			if (serverName != null && serverName.Length > 0)
				ycfkp.iqmkn(writer, serverName);
		}

		public static void WriteCommonExtensions(PacketStream writer)
		{
			ycfkp.qidhw(writer);
		}

		public static byte[] PadDiffieHellmanValue(byte[] data, int bitsize, Rebex.Security.Cryptography.DiffieHellmanParameters p)
		{
			// Pads only when the value has fewer bits than bitsize and the group passes
			// IsStandardGroup. With bitsize 2048 the target is (2048 + 7) >> 3 = 256 bytes, so a
			// 255-byte value (2040 bits) becomes 256 bytes and a 256-byte value is returned
			// unchanged.
			if (data.Length * 8 < bitsize && IsStandardGroup(p))
			{
				int length = (bitsize + 7) >> 3;
				data = ByteUtil.pcdvb(data, length);
			}
			return data;
		}

		private static bool IsStandardGroup(System.Nullable<Rebex.Security.Cryptography.DiffieHellmanParameters> p)
		{
			// Returns true only when P and G have the same length, longer than 8 bytes, and the
			// first 8 bytes of G are all 0 while those of P are all 255; any other input gives
			// false.
			bool result = false;
			byte[] p1 = p.Value.P;
			byte[] g1 = p.Value.G;
			if (p1.Length == g1.Length && p1.Length > 8)
			{
				result = true;
				for (int i = 0; i < 8; i++)
				{
					if (g1[i] != 0 || p1[i] != 255)
					{
						result = false;
						break;
					}
				}
			}
			return result;
		}

		public static bool IsProtocolSupported(Rebex.Net.TlsProtocol protocol, NamedCurve curveType)
		{
			Rebex.Net.TlsEllipticCurve curve;
			string algorithmOid;
			string description;
			int size;

			// An unknown curve value returns false before any platform check.
			if (GetCurveInfo(curveType, out curve, out algorithmOid, out description, out size) == false)
				return false;

			return IsEcdhCurveSupported(protocol, algorithmOid);
		}

		public static bool IsEcdhCurveSupported(Rebex.Net.TlsProtocol protocol, string algoritmOid)
		{
			// zkxmd reports ECDH support for the OID as one of three results, and only sxerr
			// depends on the operating system.
			switch (Rebex.Security.Cryptography.AsymmetricKeyAlgorithm.zkxmd(Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDH, algoritmOid, 0))
			{
				case jluej.ifqqo: return true;
				case jluej.xxohk: return false;
				case jluej.sxerr:
					// For sxerr: any platform other than Windows NT gives false, Windows 6.1 and
					// later give true, and older Windows refuses only TLS 1.2, so version 6.0
					// gives false for TLS12 and true for earlier protocols.
					if (System.Environment.OSVersion.Platform != System.PlatformID.Win32NT)
						return false;

					System.Version v = System.Environment.OSVersion.Version;

					if (v.Major > 6)
						return true;

					if (v.Major == 6 && v.Minor >= 1) // Windows 7 or newer
						return true;

					if (protocol == Rebex.Net.TlsProtocol.TLS12)
						return false;

					return true;

				default: return false;
			}
		}

		public static bool HasSupportedCurve(Rebex.Security.Certificates.Certificate cert)
		{
			// cdudn supplies the certificate's curve OID; the six accepted OIDs match
			// GetCertificateCurve's cases, and Curve25519 is not among them.
			string oid = cert.cdudn();

			if (oid == "1.2.840.10045.3.1.7" || oid == "1.3.132.0.34" || oid == "1.3.132.0.35" || oid == "1.3.36.3.3.2.8.1.1.7" || oid == "1.3.36.3.3.2.8.1.1.11" || oid == "1.3.36.3.3.2.8.1.1.13")
				return true;

			return false;
		}

		public static NamedCurve GetCertificateCurve(Rebex.Security.Certificates.Certificate cert)
		{
			string oid = cert.cdudn();

			switch (oid)
			{
				case "1.2.840.10045.3.1.7": return NamedCurve.xkbyb; // secp256r1 // aka NIST P-256
				case "1.3.132.0.34": return NamedCurve.fwgcz; // aka NIST P-384
				case "1.3.132.0.35": return NamedCurve.lwiez; // secp521r1 // aka NIST P-521
				case "1.3.36.3.3.2.8.1.1.7": return NamedCurve.nsgkr; // brainpoolP256r1
				case "1.3.36.3.3.2.8.1.1.11": return NamedCurve.xiwtw; // brainpoolP384r1
				case "1.3.36.3.3.2.8.1.1.13": return NamedCurve.oqkvp; // brainpoolP512r1
				// Any other OID, Curve25519 included, gives 0.
				default: return 0;
			}
		}

		public static bool GetCurveInfo(NamedCurve group, out Rebex.Net.TlsEllipticCurve curve, out string oid, out string description, out int size)
		{
			switch (group)
			{
				case NamedCurve.xkbyb:
					curve = Rebex.Net.TlsEllipticCurve.NistP256;
					oid = "1.2.840.10045.3.1.7"; // secp256r1
					description = "NIST P-256 curve"; // aka secp256r1 aka prime256v1
					size = 32;
					return true;
				case NamedCurve.fwgcz:
					curve = Rebex.Net.TlsEllipticCurve.NistP384;
					oid = "1.3.132.0.34"; // secp384r1
					size = 48;
					description = "NIST P-384 curve"; // aka secp384r1
					return true;
				case NamedCurve.lwiez:
					curve = Rebex.Net.TlsEllipticCurve.NistP521;
					oid = "1.3.132.0.35"; // secp521r1
					// size is the field length in bytes, rounded up from the bit size: P-521 gives
					// (521 + 7) / 8 = 66.
					size = 66;
					description = "NIST P-521 curve"; // aka secp521r1
					return true;
				case NamedCurve.nsgkr: // brainpoolP256r1
					curve = Rebex.Net.TlsEllipticCurve.BrainpoolP256R1;
					oid = "1.3.36.3.3.2.8.1.1.7";
					description = "Brainpool P-256 R1 curve";
					size = 32;
					return true;
				case NamedCurve.xiwtw: // brainpoolP384r1
					curve = Rebex.Net.TlsEllipticCurve.BrainpoolP384R1;
					oid = "1.3.36.3.3.2.8.1.1.11";
					size = 48;
					description = "Brainpool P-384 R1 curve";
					return true;
				case NamedCurve.oqkvp: // brainpoolP512r1
					curve = Rebex.Net.TlsEllipticCurve.BrainpoolP512R1;
					oid = "1.3.36.3.3.2.8.1.1.13";
					size = 64;
					description = "Brainpool P-512 R1 curve";
					return true;
				case NamedCurve.cojnw:
					curve = Rebex.Net.TlsEllipticCurve.Curve25519;
					// Curve25519 has no dotted OID here; this name string is the value
					// IsEcdhCurveSupported receives for it through IsProtocolSupported.
					oid = "curve25519";
					size = 32;
					description = "Curve 25519";
					return true;
				default:
					// An unknown group sets every out value to its empty default and returns
					// false.
					curve = Rebex.Net.TlsEllipticCurve.None;
					oid = null;
					size = 0;
					description = null;
					return false;
			}
		}
	}
}
