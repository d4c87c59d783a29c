namespace pririvia
{
	/// <summary>
	/// The role of an SSH session; the value 0 is the client.
	/// </summary>
	internal enum piwub
	{
		/// <summary>
		/// A server session.
		/// </summary>
		skjwq = 1,

		/// <summary>
		/// A server session that only refuses the connection: it sends its identification and a
		/// disconnect message.
		/// </summary>
		fejek = 2,
	}
}
