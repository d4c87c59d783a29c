namespace HttpLib.Internal
{
	internal abstract class SocketSession
	{
		public abstract Rebex.Net.ISocket Socket { get; }

		public abstract bool ProcessIncoming();
	}
}
