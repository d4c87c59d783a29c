namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Settings a signature is made with, as far as key providers need to choose among themselves.
	/// </summary>
	internal interface ISignatureParameters
	{
		/// <summary>
		/// <c>true</c> when the settings are not allowed in FIPS-only mode.
		/// </summary>
		bool IsNotFipsApproved { get; }
	}
}
