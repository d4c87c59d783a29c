using System.Security.Cryptography;

namespace Rebex
{
	/// <summary>
	/// Probes of the key algorithms the library can use.
	/// </summary>
	internal static class RebexHelper
	{
		/// <summary>
		/// Tells whether key pairs of the ML-KEM algorithm with the given OID can be made.
		/// </summary>
		public static bool IsKeyPairExist(string algorithmId)
		{
			try
			{
				pririvia.ydzqe.qqqlc(algorithmId);
				return true;
			}
			catch (CryptographicException)
			{
				return false;
			}
		}
	}
}
