using System.Formats.Asn1;
using Rebex.Security.Cryptography.Pkcs;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Reads the parts of an algorithm identifier.
	/// </summary>
	internal static class AlgorithmIdentifierHelper
	{
		/// <summary>
		/// The object identifier that the parameters hold (the curve of an EC key), or null when they hold something else or nothing.
		/// </summary>
		public static string GetParametersOid(AlgorithmIdentifier identifier)
		{
			byte[] parameters = identifier.Parameters;
			if (parameters == null || parameters.Length == 0 || parameters[0] != 6)
			{
				return null;
			}
			return AsnDecoder.ReadObjectIdentifier(parameters, AsnEncodingRules.BER, out _);
		}
	}
}
