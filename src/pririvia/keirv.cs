namespace pririvia
{
	/// <summary>
	/// Creates the sub-system that serves a session channel's "shell", "exec" or "subsystem"
	/// request.
	/// </summary>
	internal interface keirv
	{
		/// <summary>
		/// Creates the sub-system, or returns null and an error text when the request is refused.
		/// </summary>
		/// <param name="subsystemName">The name of a "subsystem" request, otherwise null.</param>
		/// <param name="command">The command of an "exec" request, otherwise null.</param>
		/// <param name="error">Why the request was refused.</param>
		nqusj svomk(string subsystemName, string command, out string error);
	}
}
