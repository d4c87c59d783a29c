namespace Rebex.Net.Protocols.Ssh
{
	/// <summary>
	/// The outcome of negotiating a value with the peer.
	/// </summary>
	internal enum NegotiationResult : byte
	{
		None = 0,
		Accepted = 1,
		Rejected = 2,
	}
}
