namespace Rebex.Net.Protocols.Ssh
{
	/// <summary>
	/// The outcome of opening a channel or a forwarding: the peer's reason code and the negotiation
	/// result.
	/// </summary>
	internal struct SshOpenOrForwardResult<TResult, TNegotiation>
	{
		public readonly TResult Result;

		public readonly TNegotiation Negotiation;

		public SshOpenOrForwardResult(TResult result, TNegotiation negotiation)
		{
			this.Result = result;
			this.Negotiation = negotiation;
		}
	}
}
