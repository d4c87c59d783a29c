using System.Security.Cryptography;

namespace pririvia
{
	/// <summary>
	/// A distinguished name in binary form that is not correct.
	/// </summary>
	internal class nvpam : CryptographicException
	{
		public nvpam(string message)
			: base(message)
		{
		}
	}
}
