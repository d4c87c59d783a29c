using System;

namespace Rebex.Net.Tls13
{
	/// <summary>
	/// An elliptic curve of a named group, known by its name.
	/// </summary>
	internal sealed class EllipticCurveNameParams
	{
		private readonly string name;
		private readonly string parameters;

		public EllipticCurveNameParams(string name)
		{
			if (name == null)
				throw new ArgumentNullException("name");
			this.name = name;
			parameters = GetParameters(name);
		}

		/// <summary>
		/// Gets the name of the curve.
		/// </summary>
		public string Name
		{
			get { return name; }
		}

		/// <summary>
		/// Gets the curve parameter that <see cref="Rebex.Security.Cryptography.AsymmetricKeyAlgorithm"/> takes:
		/// the OID of the curve, or "curve25519".
		/// </summary>
		public static explicit operator string(EllipticCurveNameParams curve)
		{
			return curve == null ? null : curve.parameters;
		}

		private static string GetParameters(string name)
		{
			switch (name.ToLowerInvariant())
			{
				case "secp256r1": return "1.2.840.10045.3.1.7";
				case "secp384r1": return "1.3.132.0.34";
				case "secp521r1": return "1.3.132.0.35";
				case "brainpoolp256r1": return "1.3.36.3.3.2.8.1.1.7";
				case "brainpoolp384r1": return "1.3.36.3.3.2.8.1.1.11";
				case "brainpoolp512r1": return "1.3.36.3.3.2.8.1.1.13";
				case "curve25519": return "curve25519";
				default: throw new NotSupportedException("Unsupported curve '" + name + "'.");
			}
		}
	}
}
