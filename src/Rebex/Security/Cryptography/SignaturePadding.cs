namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Signature padding scheme.
	/// </summary>
	internal enum SignaturePadding
	{
		/// <summary>
		/// No padding (DSA, ECDSA, EdDSA, ML-DSA).
		/// </summary>
		None = 0,

		/// <summary>
		/// PKCS#1 v1.5 padding.
		/// </summary>
		Pkcs1 = 1,

		/// <summary>
		/// PKCS#1 RSASSA-PSS padding.
		/// </summary>
		Pss = 2,
	}
}
