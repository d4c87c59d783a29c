/*
 * Maps each supported TLS 1.3 named group to its key-exchange parameters, and adds helper
 * extensions on NamedGroup. The table covers seven elliptic curves, five FFDHE groups from 2048 to
 * 8192 bits, and three hybrid groups that pair a curve with an ML-KEM variant. The key-pair
 * factory relies on GetParams for lookup. ToFfdheGroup converts a group id to the finite-field
 * enum, and OnlyPublicGroups drops private-use ids from a sequence.
 */
using NamedGroup = pririvia.NamedGroup;
using NamedGroupParams = Rebex.Net.Tls13.KeyExchangeInfo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rebex.Net.Tls13
{
	static class NamedGroups
	{
		public const string NamedGroupNotSupportedFormat = "Named group is not supported ('{0}').";

		#region namedGroupParams

		/// <summary>
		/// Hybrid entries reuse the curve names of their classic counterparts and add a third
		/// argument that names the ML-KEM variant. Any group missing from this table makes
		/// GetParams throw.
		/// </summary>
		private static readonly Dictionary<NamedGroup, NamedGroupParams> namedGroupParams = new Dictionary<NamedGroup, NamedGroupParams>
		{
			{
				NamedGroup.secp256r1,
				new NamedGroupParams(Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDH, new EllipticCurveNameParams("secp256r1"))
			},
			{
				NamedGroup.secp384r1,
				new NamedGroupParams(Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDH, new EllipticCurveNameParams("secp384r1"))
			},
			{
				NamedGroup.secp521r1,
				new NamedGroupParams(Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDH, new EllipticCurveNameParams("secp521r1"))
			},
			{
				NamedGroup.brainpoolP256r1,
				new NamedGroupParams(Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDH, new EllipticCurveNameParams("brainpoolp256r1"))
			},
			{
				NamedGroup.brainpoolP384r1,
				new NamedGroupParams(Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDH, new EllipticCurveNameParams("brainpoolp384r1"))
			},
			{
				NamedGroup.brainpoolP512r1,
				new NamedGroupParams(Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDH, new EllipticCurveNameParams("brainpoolp512r1"))
			},
			{
				NamedGroup.x25519,
				new NamedGroupParams(Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDH, new EllipticCurveNameParams("curve25519"))
			},
			{
				NamedGroup.ffdhe2048,
				new NamedGroupParams(Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.DiffieHellman, new DiffieHellmanParams(2048))
			},
			{
				NamedGroup.ffdhe3072,
				new NamedGroupParams(Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.DiffieHellman, new DiffieHellmanParams(3072))
			},
			{
				NamedGroup.ffdhe4096,
				new NamedGroupParams(Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.DiffieHellman, new DiffieHellmanParams(4096))
			},
			{
				NamedGroup.ffdhe6144,
				new NamedGroupParams(Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.DiffieHellman, new DiffieHellmanParams(6144))
			},
			{
				NamedGroup.ffdhe8192,
				new NamedGroupParams(Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.DiffieHellman, new DiffieHellmanParams(8192))
			},
			{
				NamedGroup.X25519MLKEM768,
				new NamedGroupParams(Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDH, new EllipticCurveNameParams("curve25519"), Rebex.Security.Cryptography.MlKemAlgorithms.MlKem768)
			},
			{
				NamedGroup.SecP256r1MLKEM768,
				new NamedGroupParams(Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDH, new EllipticCurveNameParams("secp256r1"), Rebex.Security.Cryptography.MlKemAlgorithms.MlKem768)
			},
			{
				NamedGroup.SecP384r1MLKEM1024,
				new NamedGroupParams(Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDH, new EllipticCurveNameParams("secp384r1"), Rebex.Security.Cryptography.MlKemAlgorithms.MlKem1024)
			}
		};
		#endregion

		/// <summary>
		/// The cast runs first and keeps the numeric id; any group outside ffdhe2048..ffdhe8192 is
		/// then replaced by None. For example, secp256r1 gives None, while ffdhe3072 keeps its cast
		/// value.
		/// </summary>
		public static FfdheGroup ToFfdheGroup(this NamedGroup p)
		{
			var result = (FfdheGroup)p;
			if (p < NamedGroup.ffdhe2048 || p > NamedGroup.ffdhe8192)
				result = FfdheGroup.None;
			return result;
		}

		public static NamedGroupParams GetParams(this NamedGroup p)
		{
			NamedGroupParams result;
			if (namedGroupParams.TryGetValue(p, out result))
				return result;
			// An unknown group throws NotSupportedException, with the group's log string in the
			// message, instead of returning null.
			throw new NotSupportedException(string.Format(NamedGroupNotSupportedFormat, ((NamedGroup?)p).ToLogString()));
		}

		/// <summary>
		/// Filters out private use groups.
		/// </summary>
		public static IEnumerable<NamedGroup> OnlyPublicGroups(this IEnumerable<NamedGroup> namedGroups)
		{
			if (namedGroups == null)
				throw new ArgumentNullException("namedGroups");
			// A group counts as public when none of the bits in privateUseFlagMask are set. The
			// filter is lazy, so the input is read only when the result is enumerated, but the
			// null check runs at once.
			return namedGroups.Where(g => (g & NamedGroup.privateUseFlagMask) == 0);
		}
	}
}
