namespace Rebex.IO
{
	/// <summary>
	/// A checksum that compares a transferred file with its source.
	/// </summary>
	internal enum ChecksumAlgorithm
	{
		/// <summary>
		/// MD5.
		/// </summary>
		MD5 = 1,

		/// <summary>
		/// SHA-1.
		/// </summary>
		SHA1 = 2,

		/// <summary>
		/// SHA-256.
		/// </summary>
		SHA256 = 3,
	}
}
