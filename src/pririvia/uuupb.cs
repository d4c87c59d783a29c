/*
 * Base state machine whose iayst always throws InvalidOperationException, so subclasses must
 * override it.
 */
using Rebex.Net.Tls13;
using Rebex.Security.Cryptography;

namespace pririvia
{
	/// <summary>
	/// Represents TLS 1.3 state machine base.
	/// </summary>
	internal class uuupb : ypqje
	{
		private const string SpecificImplementationRequiredMessage = "Specific implementation required.";

		public virtual void iayst(kdwpx handshakeStateMachineSource)
		{
			throw new System.InvalidOperationException(SpecificImplementationRequiredMessage);
		}
	}
}
