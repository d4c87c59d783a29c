namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Base class of cryptographic objects that own collections of other objects.
	/// </summary>
	internal abstract class CryptographicObject
	{
	}
}
