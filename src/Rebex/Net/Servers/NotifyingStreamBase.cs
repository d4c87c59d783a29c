namespace Rebex.Net.Servers
{
	/// <summary>
	/// The base of the streams that keep track of the events of the connection they carry.
	/// </summary>
	/// <exclude/>
	internal abstract class NotifyingStreamBase
	{
	}
}
