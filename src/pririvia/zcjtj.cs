namespace pririvia
{
	/// <summary>
	/// The cache of TLS 1.3 sessions that a server shares between its connections: the tickets it
	/// issued, each with the pre-shared key it stands for.
	/// </summary>
	internal interface zcjtj
	{
		/// <summary>
		/// Keeps an issued ticket.
		/// </summary>
		void Add(PskSessionTicket ticket);

		/// <summary>
		/// The ticket with the identity, if it was issued and has not expired.
		/// </summary>
		Optional<PskSessionTicket> Find(ArraySlice<byte> identity);
	}
}
