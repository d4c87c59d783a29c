/*
 * Converts TLS 1.3 protocol identifiers between enumeration values, text and the types used
 * elsewhere in the library. The CheckEnumValues overloads reject any value outside a fixed list by
 * throwing Tls13SemanticException. The Is* methods answer the same question with a bool instead of
 * throwing. The ToString, GetDescription and ToDisplayString methods produce names, and unlisted
 * values fall back to hexadecimal text through ToStringCore. The Parse methods and ToTlsNamedCurve
 * turn case-insensitive text back into values. CreateCipher combines ToTlsProtocol and
 * ToTlsKeyExchangeAlgorithm to build a TlsCipher; no method keeps state, so calls can come in any
 * order.
 */
namespace Rebex.Net.Tls13
{
	using System;
	using System.Collections.Generic;
	using System.Security.Cryptography;
	using System.Security.Cryptography.X509Certificates;
	using Rebex.Net;
	using Rebex.Net.Tls13;
	using Rebex.Net.Tls13.CryptoProtocol;
	using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
	using Rebex.Security.Certificates;
	using AlertDescription = pririvia.Tls13AlertDescription;
	using AlertLevel = pririvia.Tls13AlertLevel;
	using CertificateType = pririvia.vqcoy;
	using CertificateVerificationType = pririvia.nsrvw;
	using ContentType = pririvia.ContentType;
	using ExtensionType = pririvia.ExtensionType;
	using LegacyNamedCurve = pririvia.NamedCurve;
	using TlsConnectionEnd = Rebex.Net.Tls13.CryptoProtocol.TlsConnectionEnd;
	using TlsNamedCurve = pririvia.NamedGroup;
	using TlsSignatureSchemeID = pririvia.TlsSignatureSchemeID;
	using TlsVersion = pririvia.TlsProtocolVersion;

	/// <summary>
	/// Holds only static, stateless mappings; the only shared pieces are the constant below and the
	/// ToStringCore hex formatter used by the ToString fallbacks.
	/// </summary>
	static class TlsUtils
	{
		/// <summary>
		/// The value is not a member of the enum, so it is cast and kept as a constant to serve as
		/// a case label in ToString(StandardCipherSuite), which names it
		/// TLS_EMPTY_RENEGOTIATION_INFO_SCSV.
		/// </summary>
		const StandardCipherSuite EmptyRenegotiationInfoScsv = (StandardCipherSuite)0x00FF;

		#region ToStringCore

		/// <summary>
		/// Size 0 falls to the default branch of the overload below, so the value is always printed
		/// with four hex digits.
		/// </summary>
		static string ToStringCore(int value)
		{
			return ToStringCore(value, 0);
		}

		/// <summary>
		/// Formats a value as "0x" plus uppercase hex padded to two digits per byte of size. For
		/// example, 0x1D gives "0x1D" with size 1, "0x001D" with size 2 and "0x0000001D" with size
		/// 4; padding only sets a minimum, so wider values are never cut.
		/// </summary>
		static string ToStringCore(int value, int size)
		{
			switch (size)
			{
				case 1:
					return $"0x{value:X2}";
				case 2:
					return $"0x{value:X4}";
				case 3:
					return $"0x{value:X6}";
				case 4:
					return $"0x{value:X8}";
				// Size 0 and any size outside 1 to 4 share the four-digit format.
				default:
					return $"0x{value:X4}";
			}
		}

		#endregion

		/// <summary>
		/// Creates cipher according the specification.
		/// </summary>
		public static TlsCipher CreateCipher(TlsVersion version, TlsNamedCurve kex, StandardCipherSuite cs, KeyAlgorithm? certificateKeyAlgorithm = null)
		{
			// Starts with "nothing chosen" values; a suite not matched below reaches the TlsCipher
			// constructor with algorithm None, mode None and a size of 0 instead of causing an
			// exception.
			TlsBulkCipherAlgorithm symmetricBulkCipherAlgorithm = TlsBulkCipherAlgorithm.None;
			TlsBulkCipherMode symmetricBulkCipherMode = TlsBulkCipherMode.None;
			int seedSize = 0;

			// seedSize is 16 for the AES-128 suites and 32 for AES-256 and ChaCha20, which matches
			// their key lengths in bytes.
			switch (cs)
			{
				// ChaCha20-Poly1305 is given mode GCM, the same mode value as the AES GCM suites.
				case StandardCipherSuite.TLS_CHACHA20_POLY1305_SHA256:
					symmetricBulkCipherAlgorithm = TlsBulkCipherAlgorithm.Chacha20Poly1305;
					symmetricBulkCipherMode = TlsBulkCipherMode.GCM;
					seedSize = 32;
					break;
				case StandardCipherSuite.TLS_AES_128_GCM_SHA256:
					symmetricBulkCipherAlgorithm = TlsBulkCipherAlgorithm.AES;
					symmetricBulkCipherMode = TlsBulkCipherMode.GCM;
					seedSize = 16;
					break;
				case StandardCipherSuite.TLS_AES_256_GCM_SHA384:
					symmetricBulkCipherAlgorithm = TlsBulkCipherAlgorithm.AES;
					symmetricBulkCipherMode = TlsBulkCipherMode.GCM;
					seedSize = 32;
					break;
				// Both CCM suites get identical settings here and leave the mode at None, so the
				// constructor cannot tell CCM from CCM_8.
				case StandardCipherSuite.TLS_AES_128_CCM_SHA256:
					symmetricBulkCipherAlgorithm = TlsBulkCipherAlgorithm.AES;
					seedSize = 16;
					break;
				case StandardCipherSuite.TLS_AES_128_CCM_8_SHA256:
					symmetricBulkCipherAlgorithm = TlsBulkCipherAlgorithm.AES;
					seedSize = 16;
					break;
			}

			// Unknown versions and groups become TlsProtocol.None and
			// TlsKeyExchangeAlgorithm.None; neither conversion throws.
			TlsProtocol protocol = ToTlsProtocol(version);
			TlsKeyExchangeAlgorithm keyExchange = ToTlsKeyExchangeAlgorithm(kex);

			// Apart from the computed values, every argument is fixed: MAC None, zero sizes, suite
			// id NULL, hash MD5 and a false flag. Only certificateKeyAlgorithm is passed through
			// from the caller, and it may be null.
			TlsCipher tlsCipher = new TlsCipher(
				symmetricBulkCipherAlgorithm,
				TlsMacAlgorithm.None,
				symmetricBulkCipherMode,
				0,
				seedSize,
				seedSize,
				0,
				0,
				0,
				0,
				protocol,
				keyExchange,
				TlsCipherSuiteId.NULL,
				SignatureHashAlgorithm.MD5,
				certificateKeyAlgorithm,
				false);

			return tlsCipher;
		}

		/// <summary>
		/// Maps a negotiated group to the key exchange family. All elliptic-curve groups, including
		/// X25519, X448 and the TLS 1.3 Brainpool codes, map to ECDHE, and the finite-field groups
		/// map to DHE.
		/// </summary>
		static TlsKeyExchangeAlgorithm ToTlsKeyExchangeAlgorithm(TlsNamedCurve keyExchange)
		{
			switch (keyExchange)
			{
				case TlsNamedCurve.Secp256r1:
				case TlsNamedCurve.Secp384r1:
				case TlsNamedCurve.Secp521r1:
				case TlsNamedCurve.X25519:
				case TlsNamedCurve.X448:
				case TlsNamedCurve.BrainpoolP256r1Tls13:
				case TlsNamedCurve.BrainpoolP384r1Tls13:
				case TlsNamedCurve.BrainpoolP512r1Tls13:
					return TlsKeyExchangeAlgorithm.ECDHE;
				case TlsNamedCurve.Ffdhe2048:
				case TlsNamedCurve.Ffdhe3072:
				case TlsNamedCurve.Ffdhe4096:
				case TlsNamedCurve.Ffdhe6144:
				case TlsNamedCurve.Ffdhe8192:
					return TlsKeyExchangeAlgorithm.DHE;
				// The hybrid ML-KEM groups get their own family rather than ECDHE, even though
				// each one contains a classic curve.
				case TlsNamedCurve.X25519MLKEM768:
				case TlsNamedCurve.SecP256r1MLKEM768:
				case TlsNamedCurve.SecP384r1MLKEM1024:
					return TlsKeyExchangeAlgorithm.ECDHE_MLKEM;
				// Covers None, the legacy Brainpool codes and any undefined value.
				default:
					return TlsKeyExchangeAlgorithm.None;
			}
		}

		/// <summary>
		/// Derives the certificate key type from a signature scheme. For example, RsaPssPssSha384
		/// gives RSA and EcdsaBrainpoolP384r1Tls13Sha384 gives ECDsa.
		/// </summary>
		public static KeyAlgorithm ToKeyAlgorithm(TlsSignatureSchemeID scheme)
		{
			switch (scheme)
			{
				// PKCS#1 v1.5, RSA-PSS with an rsaEncryption key and RSA-PSS with a PSS key all
				// map to the single RSA key type.
				case TlsSignatureSchemeID.RsaPkcs1Sha1:
				case TlsSignatureSchemeID.RsaPkcs1Sha256:
				case TlsSignatureSchemeID.RsaPkcs1Sha384:
				case TlsSignatureSchemeID.RsaPkcs1Sha512:
				case TlsSignatureSchemeID.RsaPssRsaeSha256:
				case TlsSignatureSchemeID.RsaPssRsaeSha384:
				case TlsSignatureSchemeID.RsaPssRsaeSha512:
				case TlsSignatureSchemeID.RsaPssPssSha256:
				case TlsSignatureSchemeID.RsaPssPssSha384:
				case TlsSignatureSchemeID.RsaPssPssSha512:
					return KeyAlgorithm.RSA;
				case TlsSignatureSchemeID.EcdsaSha1:
				case TlsSignatureSchemeID.EcdsaSecp256r1Sha256:
				case TlsSignatureSchemeID.EcdsaSecp384r1Sha384:
				case TlsSignatureSchemeID.EcdsaSecp521r1Sha512:
				case TlsSignatureSchemeID.EcdsaBrainpoolP256r1Tls13Sha256:
				case TlsSignatureSchemeID.EcdsaBrainpoolP384r1Tls13Sha384:
				case TlsSignatureSchemeID.EcdsaBrainpoolP512r1Tls13Sha512:
					return KeyAlgorithm.ECDsa;
				case TlsSignatureSchemeID.Ed25519:
					return KeyAlgorithm.ED25519;
				// Ed448 is a defined scheme, but it gets the same result as an unknown scheme.
				case TlsSignatureSchemeID.Ed448:
					return KeyAlgorithm.Unsupported;
				// All three ML-DSA parameter sets share one key type, so the set itself is lost in
				// this mapping.
				case TlsSignatureSchemeID.MLDsa44:
				case TlsSignatureSchemeID.MLDsa65:
				case TlsSignatureSchemeID.MLDsa87:
					return KeyAlgorithm.MLDsa;
				default:
					return KeyAlgorithm.Unsupported;
			}
		}

		/// <summary>
		/// Converts the specified version to a <see cref="TlsProtocol"/>.
		/// </summary>
		/// <param name="version">The version to convert.</param>
		/// <returns>Corresponding <see cref="TlsProtocol"/>.</returns>
		static TlsProtocol ToTlsProtocol(TlsVersion version)
		{
			// TLS 1.0 through 1.3 map one to one; every other value gives TlsProtocol.None.
			switch (version)
			{
				case TlsVersion.Tls10:
					return TlsProtocol.TLS10;
				case TlsVersion.Tls11:
					return TlsProtocol.TLS11;
				case TlsVersion.Tls12:
					return TlsProtocol.TLS12;
				case TlsVersion.Tls13:
					return TlsProtocol.TLS13;
				default:
					return TlsProtocol.None;
			}
		}

		/// <summary>
		/// Converts the specified certificate acceptance to an <see cref="AlertDescription"/>.
		/// </summary>
		/// <param name="reason">The certificate error to convert.</param>
		/// <returns>Corresponding <see cref="AlertDescription"/>.</returns>
		public static AlertDescription ToAlertDescription(this TlsCertificateAcceptance reason)
		{
			// Callers may pass only a rejection reason. Two reasons map to CertificateUnknown,
			// which is also the fallback for anything unlisted, and two map to
			// UnsupportedCertificate.
			switch (reason)
			{
				// Accept has no alert to send, so asking for one throws instead of returning a
				// value.
				case TlsCertificateAcceptance.Accept:
					throw new InvalidOperationException("Invalid use of method.");
				case TlsCertificateAcceptance.CommonNameMismatch:
					return AlertDescription.CertificateUnknown;
				case TlsCertificateAcceptance.RevocationCheckFailed:
					return AlertDescription.CertificateUnknown;
				case TlsCertificateAcceptance.UnsupportedSignatureAlgorithm:
					return AlertDescription.UnsupportedCertificate;
				case TlsCertificateAcceptance.Bad:
					return AlertDescription.BadCertificate;
				case TlsCertificateAcceptance.Unsupported:
					return AlertDescription.UnsupportedCertificate;
				case TlsCertificateAcceptance.Revoked:
					return AlertDescription.CertificateRevoked;
				case TlsCertificateAcceptance.Expired:
					return AlertDescription.CertificateExpired;
				case TlsCertificateAcceptance.UnknownAuthority:
					return AlertDescription.UnknownCa;
				// The default label sits before the last case, but C# matches case labels first,
				// so BadCertificateStatusResponse still gets its own alert.
				default:
					return AlertDescription.CertificateUnknown;
				case TlsCertificateAcceptance.BadCertificateStatusResponse:
					return AlertDescription.BadCertificateStatusResponse;
			}
		}

		/// <summary>
		/// Accepts exactly the sixteen groups listed. None, the legacy Brainpool codes and any
		/// other value throw, and the message shows the value in hex.
		/// </summary>
		public static void CheckEnumValues(TlsNamedCurve value)
		{
			switch (value)
			{
				case TlsNamedCurve.Secp256r1:
				case TlsNamedCurve.X25519:
				case TlsNamedCurve.Secp384r1:
				case TlsNamedCurve.Secp521r1:
				case TlsNamedCurve.X448:
				case TlsNamedCurve.BrainpoolP256r1Tls13:
				case TlsNamedCurve.BrainpoolP384r1Tls13:
				case TlsNamedCurve.BrainpoolP512r1Tls13:
				case TlsNamedCurve.Ffdhe2048:
				case TlsNamedCurve.Ffdhe3072:
				case TlsNamedCurve.Ffdhe4096:
				case TlsNamedCurve.Ffdhe6144:
				case TlsNamedCurve.Ffdhe8192:
				case TlsNamedCurve.SecP256r1MLKEM768:
				case TlsNamedCurve.X25519MLKEM768:
				case TlsNamedCurve.SecP384r1MLKEM1024:
					break;
				default:
					throw new Tls13SemanticException($"The value is not defined (0x{value:X}).");
			}
		}

		/// <summary>
		/// Name-to-group parser that returns None instead of throwing, unlike CheckEnumValues.
		/// </summary>
		public static TlsNamedCurve ToTlsNamedCurve(string value)
		{
			// Null and empty input return None before ToLowerInvariant could fail on null.
			if (string.IsNullOrEmpty(value))
			{
				return TlsNamedCurve.None;
			}
			// Lowercasing first makes the match case-insensitive. For example, "X25519" and
			// "x25519" both give X25519.
			switch (value.ToLowerInvariant())
			{
				case "secp256r1":
					return TlsNamedCurve.Secp256r1;
				case "secp384r1":
					return TlsNamedCurve.Secp384r1;
				case "secp521r1":
					return TlsNamedCurve.Secp521r1;
				case "x25519":
					return TlsNamedCurve.X25519;
				case "x448":
					return TlsNamedCurve.X448;
				case "ffdhe2048":
					return TlsNamedCurve.Ffdhe2048;
				case "ffdhe3072":
					return TlsNamedCurve.Ffdhe3072;
				case "ffdhe4096":
					return TlsNamedCurve.Ffdhe4096;
				case "ffdhe6144":
					return TlsNamedCurve.Ffdhe6144;
				case "ffdhe8192":
					return TlsNamedCurve.Ffdhe8192;
				// Both spellings map to the TLS 1.3 Brainpool member. ToString gives
				// "brainpoolP256r1" for that member, and lowercasing turns it into
				// "brainpoolp256r1", so the name round-trips to the same value.
				case "brainpoolp256r1tls13":
				case "brainpoolp256r1":
					return TlsNamedCurve.BrainpoolP256r1Tls13;
				case "brainpoolp384r1tls13":
				case "brainpoolp384r1":
					return TlsNamedCurve.BrainpoolP384r1Tls13;
				case "brainpoolp512r1tls13":
				case "brainpoolp512r1":
					return TlsNamedCurve.BrainpoolP512r1Tls13;
				case "x25519mlkem768":
					return TlsNamedCurve.X25519MLKEM768;
				case "secp256r1mlkem768":
					return TlsNamedCurve.SecP256r1MLKEM768;
				case "secp384r1mlkem1024":
					return TlsNamedCurve.SecP384r1MLKEM1024;
			}
			// Unrecognised text, including the hex fallback that ToString produces, gives None.
			return TlsNamedCurve.None;
		}

		/// <summary>
		/// Checks the enumeration's value to be valid and to be one of those defined as constants.
		/// </summary>
		/// <param name="value">A enumeration value to check.</param>
		/// <exception cref="Tls13SemanticException">Thrown when <paramref name="value"/> is not one of pre-defined constants.</exception>
		public static void CheckEnumValues(AlertDescription value)
		{
			// The accepted set is exactly the twenty-seven alert members listed; any other byte
			// throws with its hex value in the message.
			switch (value)
			{
				case AlertDescription.CloseNotify:
				case AlertDescription.UnexpectedMessage:
				case AlertDescription.BadRecordMac:
				case AlertDescription.RecordOverflow:
				case AlertDescription.HandshakeFailure:
				case AlertDescription.BadCertificate:
				case AlertDescription.UnsupportedCertificate:
				case AlertDescription.CertificateRevoked:
				case AlertDescription.CertificateExpired:
				case AlertDescription.CertificateUnknown:
				case AlertDescription.IllegalParameter:
				case AlertDescription.UnknownCa:
				case AlertDescription.AccessDenied:
				case AlertDescription.DecodeError:
				case AlertDescription.DecryptError:
				case AlertDescription.ProtocolVersion:
				case AlertDescription.InsufficientSecurity:
				case AlertDescription.InternalError:
				case AlertDescription.InappropriateFallback:
				case AlertDescription.UserCanceled:
				case AlertDescription.MissingExtension:
				case AlertDescription.UnsupportedExtension:
				case AlertDescription.UnrecognizedName:
				case AlertDescription.BadCertificateStatusResponse:
				case AlertDescription.UnknownPskIdentity:
				case AlertDescription.CertificateRequired:
				case AlertDescription.NoApplicationProtocol:
					break;
				default:
					throw new Tls13SemanticException($"The value is not defined (0x{value:X}).");
			}
		}

		/// <summary>
		/// Only the Unknown status counts as empty; every other status, whether it means success or
		/// failure, counts as set.
		/// </summary>
		internal static bool IsEmpty(TlsPeerIdentityStatus status)
		{
			return status == TlsPeerIdentityStatus.Unknown;
		}

		/// <summary>
		/// The bool counterpart of a range check: only the two defined modes give true, and any
		/// other byte gives false.
		/// </summary>
		public static bool IsPskKeyExchangeMode(PskKeyExchangeMode value)
		{
			switch (value)
			{
				case PskKeyExchangeMode.psk_ke:
				case PskKeyExchangeMode.psk_dhe_ke:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Gives true only for the extension types listed. Legacy types such as ECPointFormats or
		/// RenegotiationInfo give false, even though ToString(ExtensionType) still names them.
		/// </summary>
		public static bool IsExtensionType(ExtensionType value)
		{
			switch (value)
			{
				case ExtensionType.ServerName:
				case ExtensionType.MaxFragmentLength:
				case ExtensionType.StatusRequest:
				case ExtensionType.SupportedGroups:
				case ExtensionType.SignatureAlgorithms:
				case ExtensionType.UseSrtp:
				case ExtensionType.Heartbeat:
				case ExtensionType.ApplicationLayerProtocolNegotiation:
				case ExtensionType.SignedCertificateTimestamp:
				case ExtensionType.ClientCertificateType:
				case ExtensionType.ServerCertificateType:
				case ExtensionType.Padding:
				case ExtensionType.KeyShare:
				case ExtensionType.PreSharedKey:
				case ExtensionType.EarlyData:
				case ExtensionType.SupportedVersions:
				case ExtensionType.Cookie:
				case ExtensionType.PskKeyExchangeModes:
				case ExtensionType.CertificateAuthorities:
				case ExtensionType.OidFilters:
				case ExtensionType.PostHandshakeAuth:
				case ExtensionType.SignatureAlgorithmsCert:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Returns a value indicating whether the extension type is the pre-shared key extension.
		/// </summary>
		internal static bool IsPreSharedKey(ExtensionType value)
		{
			return value == ExtensionType.PreSharedKey;
		}

		/// <summary>
		/// Returns a value indicating whether the server name type is host_name, the only type defined (RFC 6066).
		/// </summary>
		internal static bool IsServerNameType(pririvia.mewcz value)
		{
			return value == 0;
		}

		/// <summary>
		/// Accepts every scheme that ToKeyAlgorithm and ToString name, including Ed448 and the
		/// SHA-1 schemes; any other value throws.
		/// </summary>
		public static void CheckEnumValues(TlsSignatureSchemeID value)
		{
			switch (value)
			{
				case TlsSignatureSchemeID.RsaPkcs1Sha1:
				case TlsSignatureSchemeID.EcdsaSha1:
				case TlsSignatureSchemeID.RsaPkcs1Sha256:
				case TlsSignatureSchemeID.EcdsaSecp256r1Sha256:
				case TlsSignatureSchemeID.RsaPkcs1Sha384:
				case TlsSignatureSchemeID.EcdsaSecp384r1Sha384:
				case TlsSignatureSchemeID.RsaPkcs1Sha512:
				case TlsSignatureSchemeID.EcdsaSecp521r1Sha512:
				case TlsSignatureSchemeID.RsaPssRsaeSha256:
				case TlsSignatureSchemeID.RsaPssRsaeSha384:
				case TlsSignatureSchemeID.RsaPssRsaeSha512:
				case TlsSignatureSchemeID.Ed25519:
				case TlsSignatureSchemeID.Ed448:
				case TlsSignatureSchemeID.RsaPssPssSha256:
				case TlsSignatureSchemeID.RsaPssPssSha384:
				case TlsSignatureSchemeID.RsaPssPssSha512:
				case TlsSignatureSchemeID.EcdsaBrainpoolP256r1Tls13Sha256:
				case TlsSignatureSchemeID.EcdsaBrainpoolP384r1Tls13Sha384:
				case TlsSignatureSchemeID.EcdsaBrainpoolP512r1Tls13Sha512:
				case TlsSignatureSchemeID.MLDsa44:
				case TlsSignatureSchemeID.MLDsa65:
				case TlsSignatureSchemeID.MLDsa87:
					break;
				default:
					throw new Tls13SemanticException($"The value is not defined (0x{value:X}).");
			}
		}

		/// <summary>
		/// Only Warning and Fatal pass.
		/// </summary>
		public static void CheckEnumValues(AlertLevel value)
		{
			switch (value)
			{
				case AlertLevel.Warning:
				case AlertLevel.Fatal:
					break;
				default:
					throw new Tls13SemanticException($"The value is not defined (0x{value:X}).");
			}
		}

		/// <summary>
		/// Delegates to IsContentType so that the throwing check and the bool check share a single
		/// list.
		/// </summary>
		public static void CheckEnumValues(ContentType value)
		{
			if (!IsContentType(value))
			{
				throw new Tls13SemanticException($"The value is not defined (0x{value:X}).");
			}
		}

		/// <summary>
		/// The four record types listed give true; any other value gives false.
		/// </summary>
		public static bool IsContentType(ContentType value)
		{
			switch (value)
			{
				case ContentType.ChangeCipherSpec:
				case ContentType.Alert:
				case ContentType.Handshake:
				case ContentType.ApplicationData:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Besides the wire message types and MessageHash, this accepts the Pseudo* members, so
		/// those values pass validation as well.
		/// </summary>
		public static void CheckEnumValues(HandshakeType value)
		{
			switch (value)
			{
				case HandshakeType.ClientHello:
				case HandshakeType.ServerHello:
				case HandshakeType.NewSessionTicket:
				case HandshakeType.EndOfEarlyData:
				case HandshakeType.EncryptedExtensions:
				case HandshakeType.Certificate:
				case HandshakeType.CertificateRequest:
				case HandshakeType.CertificateVerify:
				case HandshakeType.Finished:
				case HandshakeType.KeyUpdate:
				case HandshakeType.PseudoClientStartHandshake:
				case HandshakeType.PseudoClientDisconnect:
				case HandshakeType.PseudoEmpty:
				case HandshakeType.PseudoClientRenegotiate:
				case HandshakeType.PseudoServerStartHandshake:
				case HandshakeType.PseudoServerDisconnect:
				case HandshakeType.PseudoCloseNotify:
				case HandshakeType.PseudoError:
				case HandshakeType.MessageHash:
					break;
				default:
					throw new Tls13SemanticException($"The value is not defined (0x{value:X}).");
			}
		}

		/// <summary>
		/// Relies on UpdateRequested being the highest defined value. Any byte at or below it
		/// passes, and anything above throws.
		/// </summary>
		internal static void CheckEnumValues(KeyUpdateRequest value)
		{
			if ((byte)value <= (byte)KeyUpdateRequest.UpdateRequested)
			{
				return;
			}
			throw new Tls13SemanticException($"The value is not defined (0x{value:X}).");
		}

		/// <summary>
		/// Only the five TLS 1.3 suites pass. EmptyRenegotiationInfoScsv is rejected, although
		/// ToString(StandardCipherSuite) can name it.
		/// </summary>
		internal static void CheckEnumValues(StandardCipherSuite value)
		{
			switch (value)
			{
				case StandardCipherSuite.TLS_AES_128_GCM_SHA256:
				case StandardCipherSuite.TLS_AES_256_GCM_SHA384:
				case StandardCipherSuite.TLS_CHACHA20_POLY1305_SHA256:
				case StandardCipherSuite.TLS_AES_128_CCM_SHA256:
				case StandardCipherSuite.TLS_AES_128_CCM_8_SHA256:
					// A matching suite returns early; anything that falls out of the switch
					// reaches the throw below.
					return;
			}
			throw new Tls13SemanticException($"The value is not defined (0x{value:X}).");
		}

		/// <summary>
		/// Names the members listed; any undefined value gives "Unknown" instead of a number.
		/// </summary>
		internal static string ToString(TlsConnectionEnd value)
		{
			switch (value)
			{
				case TlsConnectionEnd.Invalid:
					return "Invalid";
				case TlsConnectionEnd.Receive:
					return "Receive";
				case TlsConnectionEnd.Send:
					return "Send";
				case TlsConnectionEnd.Other:
					return "Other";
				default:
					return "Unknown";
			}
		}

		/// <summary>
		/// Any value other than the two defined members gives "Unknown".
		/// </summary>
		internal static string ToString(KeyUpdateRequest value)
		{
			switch (value)
			{
				case KeyUpdateRequest.UpdateNotRequested:
					return "UpdateNoRequested";
				case KeyUpdateRequest.UpdateRequested:
					return "UpdateRequested";
				default:
					return "Unknown";
			}
		}

		/// <summary>
		/// Returns the member name for the types listed here. Pseudo members not listed, such as
		/// PseudoServerStartHandshake or PseudoError, give "Unknown" like undefined values.
		/// </summary>
		internal static string ToString(HandshakeType value)
		{
			switch (value)
			{
				case HandshakeType.ClientHello:
					return "ClientHello";
				case HandshakeType.ServerHello:
					return "ServerHello";
				case HandshakeType.NewSessionTicket:
					return "NewSessionTicket";
				case HandshakeType.EndOfEarlyData:
					return "EndOfEarlyData";
				case HandshakeType.EncryptedExtensions:
					return "EncryptedExtensions";
				case HandshakeType.Certificate:
					return "Certificate";
				case HandshakeType.CertificateRequest:
					return "CertificateRequest";
				case HandshakeType.CertificateVerify:
					return "CertificateVerify";
				case HandshakeType.Finished:
					return "Finished";
				case HandshakeType.KeyUpdate:
					return "KeyUpdate";
				case HandshakeType.MessageHash:
					return "MessageHash";
				case HandshakeType.PseudoClientStartHandshake:
					return "PseudoClientStartHandshake";
				case HandshakeType.PseudoClientDisconnect:
					return "PseudoClientDisconnect";
				case HandshakeType.PseudoEmpty:
					return "PseudoEmpty";
				default:
					return "Unknown";
			}
		}

		/// <summary>
		/// Only Null and Deflate have names; other algorithms give "Unknown".
		/// </summary>
		internal static string ToString(CertificateCompressionAlgorithm value)
		{
			switch (value)
			{
				case CertificateCompressionAlgorithm.Null:
					return "null";
				case CertificateCompressionAlgorithm.Deflate:
					return "deflate";
				default:
					return "Unknown";
			}
		}

		/// <summary>
		/// Returns a name of the curve, or a hexadecimal representation of its value for unlisted curves.
		/// </summary>
		public static string ToString(TlsNamedCurve curve)
		{
			// Names are the lowercase protocol names, except that the TLS 1.3 Brainpool members
			// keep a capital P.
			switch (curve)
			{
				case TlsNamedCurve.Secp256r1:
					return "secp256r1";
				case TlsNamedCurve.Secp384r1:
					return "secp384r1";
				case TlsNamedCurve.Secp521r1:
					return "secp521r1";
				case TlsNamedCurve.X25519:
					return "x25519";
				case TlsNamedCurve.X448:
					return "x448";
				case TlsNamedCurve.BrainpoolP256r1Tls13:
					return "brainpoolP256r1";
				case TlsNamedCurve.BrainpoolP384r1Tls13:
					return "brainpoolP384r1";
				case TlsNamedCurve.BrainpoolP512r1Tls13:
					return "brainpoolP512r1";
				case TlsNamedCurve.Ffdhe2048:
					return "ffdhe2048";
				case TlsNamedCurve.Ffdhe3072:
					return "ffdhe3072";
				case TlsNamedCurve.Ffdhe4096:
					return "ffdhe4096";
				case TlsNamedCurve.Ffdhe6144:
					return "ffdhe6144";
				case TlsNamedCurve.Ffdhe8192:
					return "ffdhe8192";
				case TlsNamedCurve.X25519MLKEM768:
					return "x25519mlkem768";
				case TlsNamedCurve.SecP256r1MLKEM768:
					return "secp256r1mlkem768";
				case TlsNamedCurve.SecP384r1MLKEM1024:
					return "secp384r1mlkem1024";
				default:
					// Values outside the TLS 1.3 set are tested against the legacy group enum,
					// which has separate Brainpool codes; those get all-lowercase names.
					switch ((LegacyNamedCurve)curve)
					{
						case LegacyNamedCurve.BrainpoolP256r1:
							return "brainpoolp256r1";
						case LegacyNamedCurve.BrainpoolP384r1:
							return "brainpoolp384r1";
						case LegacyNamedCurve.BrainpoolP512r1:
							return "brainpoolp512r1";
						default:
							// Any other value prints as four hex digits. For example, a group
							// value of 0x0017 that is not listed above becomes "0x0017".
							return ToStringCore((ushort)curve, 2);
					}
			}
		}

		/// <summary>
		/// The five TLS 1.3 suites and the SCSV constant have fixed names. Any other value is
		/// looked up among the library's older cipher suites.
		/// </summary>
		public static string ToString(StandardCipherSuite cs)
		{
			switch (cs)
			{
				case StandardCipherSuite.TLS_AES_128_GCM_SHA256:
					return "TLS_AES_128_GCM_SHA256";
				case StandardCipherSuite.TLS_AES_256_GCM_SHA384:
					return "TLS_AES_256_GCM_SHA384";
				case StandardCipherSuite.TLS_CHACHA20_POLY1305_SHA256:
					return "TLS_CHACHA20_POLY1305_SHA256";
				case StandardCipherSuite.TLS_AES_128_CCM_SHA256:
					return "TLS_AES_128_CCM_SHA256";
				case StandardCipherSuite.TLS_AES_128_CCM_8_SHA256:
					return "TLS_AES_128_CCM_8_SHA256";
				case EmptyRenegotiationInfoScsv:
					return "TLS_EMPTY_RENEGOTIATION_INFO_SCSV";
			}
			// The value is reinterpreted as the older suite id; a result of 0 means the lookup
			// found no suite.
			TlsCipherSuite tlsCipherSuite = TlsCipher.GetCipherSuiteInternal((TlsCipherSuiteId)cs);
			if (tlsCipherSuite == 0)
			{
				// Unknown suites become four hex digits, for example "0x1305" for a value with no
				// name here or in the older table.
				return ToStringCore((ushort)cs, 2);
			}
			// Known older suites get "TLS_" plus the enum member name.
			return "TLS_" + tlsCipherSuite.ToString();
		}

		/// <summary>
		/// Gives a readable description for the five TLS 1.3 suites only; every other suite,
		/// including the SCSV, gives "Unknown".
		/// </summary>
		internal static string GetDescription(StandardCipherSuite cs)
		{
			switch (cs)
			{
				case StandardCipherSuite.TLS_AES_128_GCM_SHA256:
					return "AES with 128-bit key in GCM mode, SHA-256";
				case StandardCipherSuite.TLS_AES_256_GCM_SHA384:
					return "AES with 256-bit key in GCM mode, SHA-384";
				case StandardCipherSuite.TLS_CHACHA20_POLY1305_SHA256:
					return "ChaCha20-Poly1305, SHA-256";
				case StandardCipherSuite.TLS_AES_128_CCM_SHA256:
					return "AES with 128-bit key in CCM mode, SHA-256";
				case StandardCipherSuite.TLS_AES_128_CCM_8_SHA256:
					return "AES with 128-bit key in CCM-8 mode, SHA-256";
				default:
					return "Unknown";
			}
		}

		/// <summary>
		/// Uses underscores, as in "TLS_1.2"; ToDescriptionString below uses spaces for display.
		/// </summary>
		public static string ToString(TlsVersion value)
		{
			switch (value)
			{
				case TlsVersion.Tls10:
					return "TLS_1.0";
				case TlsVersion.Tls11:
					return "TLS_1.1";
				case TlsVersion.Tls12:
					return "TLS_1.2";
				case TlsVersion.Tls13:
					return "TLS_1.3";
				default:
					// ToStringCore with no size pads to four hex digits, so an unknown version
					// such as 0x0300 prints as "0x0300".
					return ToStringCore((ushort)value);
			}
		}

		/// <summary>
		/// Unknown versions keep the "TLS " prefix with the hex value, for example "TLS 0x0300".
		/// </summary>
		internal static string ToDescriptionString(TlsVersion value)
		{
			switch (value)
			{
				case TlsVersion.Tls10:
					return "TLS 1.0";
				case TlsVersion.Tls11:
					return "TLS 1.1";
				case TlsVersion.Tls12:
					return "TLS 1.2";
				case TlsVersion.Tls13:
					return "TLS 1.3";
				default:
					return $"TLS {ToStringCore((ushort)value)}";
			}
		}

		/// <summary>
		/// The names match the strings that ParsePskKeyExchangeMode accepts, so a defined mode
		/// round-trips.
		/// </summary>
		public static string ToString(PskKeyExchangeMode value)
		{
			switch (value)
			{
				case PskKeyExchangeMode.psk_ke:
					return "psk_ke";
				case PskKeyExchangeMode.psk_dhe_ke:
					return "psk_dhe_ke";
				default:
					// Although the value is a byte, it is still padded to four digits, so 5 prints
					// as "0x0005".
					return ToStringCore((byte)value);
			}
		}

		/// <summary>
		/// Gives text for display; undefined modes become "Unknown " plus the four-digit hex value.
		/// </summary>
		internal static string GetDescription(PskKeyExchangeMode value)
		{
			switch (value)
			{
				case PskKeyExchangeMode.psk_ke:
					return "PSK-only";
				case PskKeyExchangeMode.psk_dhe_ke:
					return "PSK with (EC)DHE";
				default:
					return $"Unknown {ToStringCore((byte)value)}";
			}
		}

		/// <summary>
		/// Covers the three certificate types listed; anything else gives "Unknown".
		/// </summary>
		internal static string ToString(CertificateType value)
		{
			switch (value)
			{
				case CertificateType.X509:
					return "X509";
				case CertificateType.OpenPGP:
					return "OpenPGP";
				case CertificateType.RawPublicKey:
					return "RawPublicKey";
				default:
					return "Unknown";
			}
		}

		/// <summary>
		/// Names use the protocol's lowercase underscore form. The Brainpool names contain a
		/// capital P, but ParseTlsSignatureSchemeID lowercases its input, so they still round-trip.
		/// </summary>
		public static string ToString(TlsSignatureSchemeID sscheme)
		{
			switch (sscheme)
			{
				case TlsSignatureSchemeID.RsaPkcs1Sha256:
					return "rsa_pkcs1_sha256";
				case TlsSignatureSchemeID.RsaPkcs1Sha384:
					return "rsa_pkcs1_sha384";
				case TlsSignatureSchemeID.RsaPkcs1Sha512:
					return "rsa_pkcs1_sha512";
				case TlsSignatureSchemeID.EcdsaSecp256r1Sha256:
					return "ecdsa_secp256r1_sha256";
				case TlsSignatureSchemeID.EcdsaSecp384r1Sha384:
					return "ecdsa_secp384r1_sha384";
				case TlsSignatureSchemeID.EcdsaSecp521r1Sha512:
					return "ecdsa_secp521r1_sha512";
				case TlsSignatureSchemeID.RsaPssRsaeSha256:
					return "rsa_pss_rsae_sha256";
				case TlsSignatureSchemeID.RsaPssRsaeSha384:
					return "rsa_pss_rsae_sha384";
				case TlsSignatureSchemeID.RsaPssRsaeSha512:
					return "rsa_pss_rsae_sha512";
				case TlsSignatureSchemeID.Ed25519:
					return "ed25519";
				case TlsSignatureSchemeID.Ed448:
					return "ed448";
				case TlsSignatureSchemeID.RsaPssPssSha256:
					return "rsa_pss_pss_sha256";
				case TlsSignatureSchemeID.RsaPssPssSha384:
					return "rsa_pss_pss_sha384";
				case TlsSignatureSchemeID.RsaPssPssSha512:
					return "rsa_pss_pss_sha512";
				case TlsSignatureSchemeID.RsaPkcs1Sha1:
					return "rsa_pkcs1_sha1";
				case TlsSignatureSchemeID.EcdsaSha1:
					return "ecdsa_sha1";
				case TlsSignatureSchemeID.EcdsaBrainpoolP256r1Tls13Sha256:
					return "ecdsa_brainpoolP256r1tls13_sha256";
				case TlsSignatureSchemeID.EcdsaBrainpoolP384r1Tls13Sha384:
					return "ecdsa_brainpoolP384r1tls13_sha384";
				case TlsSignatureSchemeID.EcdsaBrainpoolP512r1Tls13Sha512:
					return "ecdsa_brainpoolP512r1tls13_sha512";
				case TlsSignatureSchemeID.MLDsa44:
					return "mldsa44";
				case TlsSignatureSchemeID.MLDsa65:
					return "mldsa65";
				case TlsSignatureSchemeID.MLDsa87:
					return "mldsa87";
				default:
					// Unlisted schemes print as four hex digits, which the parser does not accept.
					return ToStringCore((ushort)sscheme, 2);
			}
		}

		/// <summary>
		/// Names the four verification types; any other value is shown in full as an int.
		/// </summary>
		public static string ToString(CertificateVerificationType value)
		{
			switch (value)
			{
				case CertificateVerificationType.WithoutRoot:
					return "WithoutRoot";
				case CertificateVerificationType.LeafOnly:
					return "LeafOnly";
				case CertificateVerificationType.CurrentChain:
					return "CurrentChain";
				case CertificateVerificationType.WithRoot:
					return "WithRoot";
				default:
					// Size 4 gives eight hex digits, for example "0x00000010".
					return ToStringCore((int)value, 4);
			}
		}

		/// <summary>
		/// TLS 1.3 extension types are checked first, and then the value is tested against the
		/// legacy enum for the two older extensions named below.
		/// </summary>
		internal static string ToString(ExtensionType value)
		{
			switch (value)
			{
				case ExtensionType.ServerName:
					return "ServerName";
				case ExtensionType.MaxFragmentLength:
					return "MaxFragmentLength";
				case ExtensionType.StatusRequest:
					return "StatusRequest";
				case ExtensionType.SupportedGroups:
					return "SupportedGroups";
				case ExtensionType.SignatureAlgorithms:
					return "SignatureAlgorithms";
				case ExtensionType.UseSrtp:
					return "UseSrtp";
				case ExtensionType.Heartbeat:
					return "Heartbeat";
				case ExtensionType.ApplicationLayerProtocolNegotiation:
					return "ApplicationLayerProtocolNegotiation";
				case ExtensionType.SignedCertificateTimestamp:
					return "SignedCertificateTimestamp";
				case ExtensionType.ClientCertificateType:
					return "ClientCertificateType";
				case ExtensionType.ServerCertificateType:
					return "ServerCertificateType";
				case ExtensionType.Padding:
					return "Padding";
				case ExtensionType.KeyShare:
					return "KeyShare";
				case ExtensionType.PreSharedKey:
					return "PreSharedKey";
				case ExtensionType.EarlyData:
					return "EarlyData";
				case ExtensionType.SupportedVersions:
					return "SupportedVersions";
				case ExtensionType.Cookie:
					return "Cookie";
				case ExtensionType.PskKeyExchangeModes:
					return "PskKeyExchangeModes";
				case ExtensionType.CertificateAuthorities:
					return "CertificateAuthorities";
				case ExtensionType.OidFilters:
					return "OidFilters";
				case ExtensionType.PostHandshakeAuth:
					return "PostHandshakeAuth";
				default:
					switch ((LegacyExtensionType)value)
					{
						case LegacyExtensionType.ECPointFormats:
							return "ECPointFormats";
						case LegacyExtensionType.RenegotiationInfo:
							return "RenegotiationInfo";
						default:
							// Anything still unmatched prints as four hex digits.
							return ToStringCore((ushort)value, 2);
					}
			}
		}

		/// <summary>
		/// Anything other than Warning and Fatal gives "Unknown" instead of a number.
		/// </summary>
		internal static string ToString(AlertLevel value)
		{
			switch (value)
			{
				case AlertLevel.Warning:
					return "Warning";
				case AlertLevel.Fatal:
					return "Fatal";
				default:
					return "Unknown";
			}
		}

		/// <summary>
		/// Names which side of the connection is meant; undefined values give "Unknown".
		/// </summary>
		internal static string ToString(ConnectionEnd value)
		{
			switch (value)
			{
				case ConnectionEnd.Local:
					return "Local";
				case ConnectionEnd.Remote:
					return "Remote";
				default:
					return "Unknown";
			}
		}

		/// <summary>
		/// Uses the same four record types as IsContentType; anything else gives "Unknown".
		/// </summary>
		internal static string ToString(ContentType value)
		{
			switch (value)
			{
				case ContentType.ChangeCipherSpec:
					return "ChangeCipherSpec";
				case ContentType.Alert:
					return "Alert";
				case ContentType.Handshake:
					return "Handshake";
				case ContentType.ApplicationData:
					return "ApplicationData";
				default:
					return "Unknown";
			}
		}

		/// <summary>
		/// Builds a readable key exchange label, and a null group means no key exchange took place.
		/// </summary>
		internal static string ToDisplayString(TlsNamedCurve? keyExchangeGroup)
		{
			// GetValueOrDefault is used only after HasValue is confirmed, so it always returns the
			// real group.
			if (keyExchangeGroup.HasValue)
			{
				switch (keyExchangeGroup.GetValueOrDefault())
				{
					case TlsNamedCurve.Secp256r1:
						return "ECDH with secp256r1";
					case TlsNamedCurve.Secp384r1:
						return "ECDH with secp384r1";
					case TlsNamedCurve.Secp521r1:
						return "ECDH with secp521r1";
					case TlsNamedCurve.X25519:
						return "ECDH with X25519";
					case TlsNamedCurve.X448:
						return "ECDH with X448";
					case TlsNamedCurve.BrainpoolP256r1Tls13:
						return "ECDH with brainpoolp256r1";
					case TlsNamedCurve.BrainpoolP384r1Tls13:
						return "ECDH with brainpoolp384r1";
					case TlsNamedCurve.BrainpoolP512r1Tls13:
						return "ECDH with brainpoolp512r1";
					case TlsNamedCurve.Ffdhe2048:
						return "Diffie-Hellman with 2048-bit prime";
					case TlsNamedCurve.Ffdhe3072:
						return "Diffie-Hellman with 3072-bit prime";
					case TlsNamedCurve.Ffdhe4096:
						return "Diffie-Hellman with 4096-bit prime";
					case TlsNamedCurve.Ffdhe6144:
						return "Diffie-Hellman with 6144-bit prime";
					case TlsNamedCurve.Ffdhe8192:
						return "Diffie-Hellman with 8192-bit prime";
					case TlsNamedCurve.X25519MLKEM768:
						return "ML-KEM-768 + ECDH with X25519 (hybrid)";
					case TlsNamedCurve.SecP256r1MLKEM768:
						return "ML-KEM-768 + ECDH with secp256r1 (hybrid)";
					case TlsNamedCurve.SecP384r1MLKEM1024:
						return "ML-KEM-1024 + ECDH with secp384r1 (hybrid)";
				}
				// Unlisted groups, including the legacy Brainpool codes, give "Unknown 0x" plus
				// four hex digits.
				return $"Unknown {ToStringCore((ushort)keyExchangeGroup.Value, 2)}";
			}
			// Only a null argument reaches this point.
			return "No key exchange";
		}

		/// <summary>
		/// True only for TLS 1.0 through 1.3, the same set that ToTlsProtocol and
		/// ToString(TlsVersion) name.
		/// </summary>
		public static bool IsSupportedVersion(TlsVersion version)
		{
			switch (version)
			{
				case TlsVersion.Tls10:
				case TlsVersion.Tls11:
				case TlsVersion.Tls12:
				case TlsVersion.Tls13:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Parses an enum literal.
		/// </summary>
		/// <returns>
		/// Parsing result (empty when parsing failed).
		/// </returns>
		public static pririvia.Optional<PskKeyExchangeMode> ParsePskKeyExchangeMode(string s)
		{
			// Null or empty input gives None, which is the same result as unrecognised text.
			if (string.IsNullOrEmpty(s))
			{
				return pririvia.Optional<PskKeyExchangeMode>.None;
			}
			// Matching is case-insensitive. For example, "PSK_DHE_KE" gives psk_dhe_ke, and the
			// output of ToString(PskKeyExchangeMode) for a defined mode parses back.
			switch (s.ToLowerInvariant())
			{
				case "psk_ke":
					return (pririvia.Optional<PskKeyExchangeMode>)PskKeyExchangeMode.psk_ke;
				case "psk_dhe_ke":
					return (pririvia.Optional<PskKeyExchangeMode>)PskKeyExchangeMode.psk_dhe_ke;
				default:
					return pririvia.Optional<PskKeyExchangeMode>.None;
			}
		}

		/// <summary>
		/// Parses an enum literal.
		/// </summary>
		/// <returns>
		/// Parsing result (empty when parsing failed).
		/// </returns>
		public static pririvia.Optional<TlsSignatureSchemeID> ParseTlsSignatureSchemeID(string s)
		{
			// Null or empty input gives None without lowercasing.
			if (string.IsNullOrEmpty(s))
			{
				return pririvia.Optional<TlsSignatureSchemeID>.None;
			}
			// Input is lowercased first, so the mixed-case Brainpool names from
			// ToString(TlsSignatureSchemeID) match the lowercase labels below. Hex fallback
			// strings give None.
			switch (s.ToLowerInvariant())
			{
				case "rsa_pkcs1_sha256":
					return (pririvia.Optional<TlsSignatureSchemeID>)TlsSignatureSchemeID.RsaPkcs1Sha256;
				case "rsa_pkcs1_sha384":
					return (pririvia.Optional<TlsSignatureSchemeID>)TlsSignatureSchemeID.RsaPkcs1Sha384;
				case "rsa_pkcs1_sha512":
					return (pririvia.Optional<TlsSignatureSchemeID>)TlsSignatureSchemeID.RsaPkcs1Sha512;
				case "ecdsa_secp256r1_sha256":
					return (pririvia.Optional<TlsSignatureSchemeID>)TlsSignatureSchemeID.EcdsaSecp256r1Sha256;
				case "ecdsa_secp384r1_sha384":
					return (pririvia.Optional<TlsSignatureSchemeID>)TlsSignatureSchemeID.EcdsaSecp384r1Sha384;
				case "ecdsa_secp521r1_sha512":
					return (pririvia.Optional<TlsSignatureSchemeID>)TlsSignatureSchemeID.EcdsaSecp521r1Sha512;
				case "rsa_pss_rsae_sha256":
					return (pririvia.Optional<TlsSignatureSchemeID>)TlsSignatureSchemeID.RsaPssRsaeSha256;
				case "rsa_pss_rsae_sha384":
					return (pririvia.Optional<TlsSignatureSchemeID>)TlsSignatureSchemeID.RsaPssRsaeSha384;
				case "rsa_pss_rsae_sha512":
					return (pririvia.Optional<TlsSignatureSchemeID>)TlsSignatureSchemeID.RsaPssRsaeSha512;
				case "ed25519":
					return (pririvia.Optional<TlsSignatureSchemeID>)TlsSignatureSchemeID.Ed25519;
				case "ed448":
					return (pririvia.Optional<TlsSignatureSchemeID>)TlsSignatureSchemeID.Ed448;
				case "rsa_pss_pss_sha256":
					return (pririvia.Optional<TlsSignatureSchemeID>)TlsSignatureSchemeID.RsaPssPssSha256;
				case "rsa_pss_pss_sha384":
					return (pririvia.Optional<TlsSignatureSchemeID>)TlsSignatureSchemeID.RsaPssPssSha384;
				case "rsa_pss_pss_sha512":
					return (pririvia.Optional<TlsSignatureSchemeID>)TlsSignatureSchemeID.RsaPssPssSha512;
				case "rsa_pkcs1_sha1":
					return (pririvia.Optional<TlsSignatureSchemeID>)TlsSignatureSchemeID.RsaPkcs1Sha1;
				case "ecdsa_sha1":
					return (pririvia.Optional<TlsSignatureSchemeID>)TlsSignatureSchemeID.EcdsaSha1;
				case "ecdsa_brainpoolp256r1tls13_sha256":
					return (pririvia.Optional<TlsSignatureSchemeID>)TlsSignatureSchemeID.EcdsaBrainpoolP256r1Tls13Sha256;
				case "ecdsa_brainpoolp384r1tls13_sha384":
					return (pririvia.Optional<TlsSignatureSchemeID>)TlsSignatureSchemeID.EcdsaBrainpoolP384r1Tls13Sha384;
				case "ecdsa_brainpoolp512r1tls13_sha512":
					return (pririvia.Optional<TlsSignatureSchemeID>)TlsSignatureSchemeID.EcdsaBrainpoolP512r1Tls13Sha512;
				case "mldsa44":
					return (pririvia.Optional<TlsSignatureSchemeID>)TlsSignatureSchemeID.MLDsa44;
				case "mldsa65":
					return (pririvia.Optional<TlsSignatureSchemeID>)TlsSignatureSchemeID.MLDsa65;
				case "mldsa87":
					return (pririvia.Optional<TlsSignatureSchemeID>)TlsSignatureSchemeID.MLDsa87;
				default:
					return pririvia.Optional<TlsSignatureSchemeID>.None;
			}
		}
	}
}
