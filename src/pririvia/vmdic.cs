/*
 * Probes the CryptoAPI Diffie-Hellman provider. CryptoAPI keeps an agreed Diffie-Hellman secret
 * inside the provider and never hands out its bytes, which the key exchange needs, so on this
 * runtime the provider is never usable: vhkmo says no and uidzp gives no modulus length.
 */
namespace pririvia
{
	internal static class vmdic
	{
		/// <summary>
		/// Tells whether the CryptoAPI Diffie-Hellman provider can be used.
		/// </summary>
		public static bool vhkmo()
		{
			return false;
		}

		/// <summary>
		/// The longest modulus in bits the provider takes; 0 when it cannot be used.
		/// </summary>
		public static int uidzp()
		{
			return 0;
		}
	}
}
