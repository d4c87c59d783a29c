using System.Threading.Tasks;

namespace pririvia
{
	/// <summary>
	/// Runs the prompts of a keyboard-interactive authentication (RFC 4256).
	/// </summary>
	internal interface yvzux
	{
		/// <summary>
		/// Gets the next prompts; the prompts are null when there is nothing more to ask.
		/// </summary>
		void ipqth(out string name, out string instruction, out string[] prompts, out bool[] echo);

		/// <summary>
		/// Checks the responses to the last prompts; false rejects them.
		/// </summary>
		Task<bool> ngrbr(string[] responses);

		/// <summary>
		/// Gets the result once the user is authenticated, or null while more prompts follow.
		/// </summary>
		ozetd yvfqu();

		/// <summary>
		/// Abandons the authentication.
		/// </summary>
		void pidhu();
	}
}
