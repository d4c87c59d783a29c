namespace Rebex
{
	/// <summary>
	/// Process-wide settings of the library.
	/// </summary>
	internal static class RebexConf
	{
		/// <summary>
		/// Offer the finite-field Diffie-Hellman groups (ffdhe*) in TLS 1.3, for peers that follow
		/// the BSI recommendations. Off by default.
		/// </summary>
		public static bool BsiCompatible;
	}
}
