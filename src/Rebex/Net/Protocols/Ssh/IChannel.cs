namespace Rebex.Net.Protocols.Ssh
{
	/// <summary>
	/// A channel of an SSH connection.
	/// </summary>
	internal interface IChannel
	{
		/// <summary>
		/// Gets the number this side gave the channel.
		/// </summary>
		int Number { get; }
	}
}
