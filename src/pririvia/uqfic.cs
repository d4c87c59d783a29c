namespace pririvia
{
	/// <summary>
	/// SOCKS5 authentication methods (RFC 1928); 0 is "no authentication required".
	/// </summary>
	internal enum uqfic : byte
	{
		/// <summary>
		/// Username and password (RFC 1929).
		/// </summary>
		fqwgn = 2,

		/// <summary>
		/// No acceptable methods.
		/// </summary>
		vpwkf = 0xFF
	}
}
