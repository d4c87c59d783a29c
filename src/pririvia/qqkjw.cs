namespace pririvia
{
	/// <summary>
	/// A user the server has authenticated.
	/// </summary>
	internal interface qqkjw
	{
		/// <summary>
		/// The state the user's authentication keeps, such as the handler that answers
		/// keyboard-interactive prompts.
		/// </summary>
		object maimp();
	}
}
