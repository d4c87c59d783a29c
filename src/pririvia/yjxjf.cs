using System;
using System.Security.Cryptography;

namespace pririvia
{
	/// <summary>
	/// CryptoAPI key containers (Windows only).
	/// </summary>
	internal static class yjxjf
	{
		/// <summary>
		/// Deletes the key container that the parameters name; with <paramref name="throwOnError"/> false a failure is ignored.
		/// </summary>
		public static void hzcvq(CspParameters parameters, bool throwOnError)
		{
			try
			{
				using (RSACryptoServiceProvider provider = new RSACryptoServiceProvider(parameters))
				{
					provider.PersistKeyInCsp = false;
					provider.Clear();
				}
			}
			catch (Exception) when (!throwOnError)
			{
			}
		}
	}
}
