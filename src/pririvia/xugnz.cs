namespace pririvia
{
	/// <summary>
	/// SOCKS5 request commands (RFC 1928).
	/// </summary>
	internal enum xugnz : byte
	{
		/// <summary>
		/// CONNECT.
		/// </summary>
		gsjjf = 1,

		/// <summary>
		/// BIND.
		/// </summary>
		pgbfi = 2
	}
}
