namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// The ML-KEM parameter sets (FIPS 203).
	/// </summary>
	internal static class MlKemAlgorithms
	{
		public static readonly pririvia.tawsh MlKem512 = new pririvia.tawsh("2.16.840.1.101.3.4.4.1");

		public static readonly pririvia.tawsh MlKem768 = new pririvia.tawsh("2.16.840.1.101.3.4.4.2");

		public static readonly pririvia.tawsh MlKem1024 = new pririvia.tawsh("2.16.840.1.101.3.4.4.3");
	}
}
