/*
 * Parses the key algorithm names of the library's names table (SshAlgorithmNames) into an algorithm and a key
 * size in bits: "rsa", "dsa" and "dh", each optionally followed by "-" and a size (e.g. "rsa-2048";
 * without one the size is 0), the "ecdsa-sha2-" and "ecdh-sha2-" curve names (e.g.
 * "ecdsa-sha2-nistp256" gives ECDsa and 256), "ssh-ed25519" or "ed25519" (EdDsa, 256),
 * "curve25519-sha256" (ECDH, 256) and "mldsa44", "mldsa65" and "mldsa87" with or without "ssh-"
 * (MLDsa, with the public key size in bits). GetName builds the same names from a key.
 */
using System;
using System.Formats.Asn1;
using System.Globalization;
using pririvia;
using Rebex.Security.Cryptography.Pkcs;

namespace Rebex.Security.Cryptography
{
	internal static class AsymmetricKeyAlgorithmNames
	{
		public static bool TryParse(string name, out AsymmetricKeyAlgorithmId algorithm, out int keySize)
		{
			algorithm = AsymmetricKeyAlgorithmId.RSA;
			keySize = 0;
			if (name == null)
			{
				return false;
			}
			if (name.StartsWith(SshAlgorithmNames.bersy, StringComparison.Ordinal) || name.StartsWith(SshAlgorithmNames.sjxcm, StringComparison.Ordinal))
			{
				algorithm = name.StartsWith(SshAlgorithmNames.bersy, StringComparison.Ordinal) ? AsymmetricKeyAlgorithmId.ECDsa : AsymmetricKeyAlgorithmId.ECDH;
				string curve = name.Substring(name.IndexOf('-') + 1);
				switch (curve)
				{
				case "sha2-nistp256":
				case "sha2-brainpoolp256r1":
				case "sha2-secp256k1":
				case "sha2-1.3.132.0.10":
					keySize = 256;
					return true;
				case "sha2-nistp384":
				case "sha2-brainpoolp384r1":
					keySize = 384;
					return true;
				case "sha2-nistp521":
					keySize = 521;
					return true;
				case "sha2-brainpoolp512r1":
					keySize = 512;
					return true;
				default:
					return false;
				}
			}
			switch (name)
			{
			case SshAlgorithmNames.stedp:
			case "ed25519":
				algorithm = AsymmetricKeyAlgorithmId.EdDsa;
				keySize = 256;
				return true;
			case SshAlgorithmNames.nyobj:
				algorithm = AsymmetricKeyAlgorithmId.ECDH;
				keySize = 256;
				return true;
			case SshAlgorithmNames.wxpwn:
			case SshAlgorithmNames.kaxte:
				algorithm = AsymmetricKeyAlgorithmId.MLDsa;
				keySize = 1312 * 8;
				return true;
			case SshAlgorithmNames.ignqq:
			case SshAlgorithmNames.cpkjw:
				algorithm = AsymmetricKeyAlgorithmId.MLDsa;
				keySize = 1952 * 8;
				return true;
			case SshAlgorithmNames.kjwid:
			case SshAlgorithmNames.hkazn:
				algorithm = AsymmetricKeyAlgorithmId.MLDsa;
				keySize = 2592 * 8;
				return true;
			}
			int separator = name.IndexOf(SshAlgorithmNames.xnvhf, StringComparison.Ordinal);
			string family = (separator < 0) ? name : name.Substring(0, separator);
			switch (family)
			{
			case SshAlgorithmNames.goeqv:
				algorithm = AsymmetricKeyAlgorithmId.RSA;
				break;
			case SshAlgorithmNames.fjslp:
				algorithm = AsymmetricKeyAlgorithmId.DSA;
				break;
			case SshAlgorithmNames.gftph:
				algorithm = AsymmetricKeyAlgorithmId.DiffieHellman;
				break;
			default:
				return false;
			}
			return separator < 0 || int.TryParse(name.Substring(separator + 1), NumberStyles.None, CultureInfo.InvariantCulture, out keySize);
		}

		/// <summary>
		/// The name of a key with the given algorithm identifier; keySize counts for RSA, DSA and
		/// DH alone. An EC key is named ECDH when its id says so, else ECDSA.
		/// </summary>
		internal static string GetName(AlgorithmIdentifier algorithm, AsymmetricKeyAlgorithmId algorithmId, int keySize)
		{
			switch (algorithm.Oid.Value)
			{
			case "1.2.840.10045.2.1":
				string prefix = (algorithmId == AsymmetricKeyAlgorithmId.ECDH) ? SshAlgorithmNames.sjxcm : SshAlgorithmNames.bersy;
				switch (AsnDecoder.ReadObjectIdentifier(algorithm.Parameters, AsnEncodingRules.DER, out _))
				{
				case "1.2.840.10045.3.1.7":
					return prefix + "sha2-nistp256";
				case "1.3.132.0.34":
					return prefix + "sha2-nistp384";
				case "1.3.132.0.35":
					return prefix + "sha2-nistp521";
				case "1.3.36.3.3.2.8.1.1.7":
					return prefix + "sha2-brainpoolp256r1";
				case "1.3.36.3.3.2.8.1.1.11":
					return prefix + "sha2-brainpoolp384r1";
				case "1.3.36.3.3.2.8.1.1.13":
					return prefix + "sha2-brainpoolp512r1";
				case "1.3.132.0.10":
					return prefix + "sha2-secp256k1";
				default:
					throw new System.Security.Cryptography.CryptographicException("Unsupported curve.");
				}
			case "1.3.101.110":
				return SshAlgorithmNames.nyobj;
			case "1.3.101.112":
				return "ed25519";
			case "2.16.840.1.101.3.4.3.17":
				return SshAlgorithmNames.wxpwn;
			case "2.16.840.1.101.3.4.3.18":
				return SshAlgorithmNames.ignqq;
			case "2.16.840.1.101.3.4.3.19":
				return SshAlgorithmNames.kjwid;
			}
			switch (algorithm.uuhxz())
			{
			case AsymmetricKeyAlgorithmId.RSA:
				return SshAlgorithmNames.goeqv + SshAlgorithmNames.xnvhf + keySize.ToString(CultureInfo.InvariantCulture);
			case AsymmetricKeyAlgorithmId.DSA:
				return SshAlgorithmNames.fjslp + SshAlgorithmNames.xnvhf + keySize.ToString(CultureInfo.InvariantCulture);
			default:
				return SshAlgorithmNames.gftph + SshAlgorithmNames.xnvhf + keySize.ToString(CultureInfo.InvariantCulture);
			}
		}
	}
}
