namespace Rebex.Net
{
	/// <summary>
	/// What the ClientHello handler of a server socket asks of it: whether anyone handles ClientHelloReceived,
	/// raising that event, and the socket's logger.
	/// </summary>
	internal interface IServerTlsInternal
	{
		bool HasClientHelloReceivedSubscription { get; }

		void OnClientHelloReceived(TlsClientHelloReceivedEventArgs e);

		pririvia.Logger Logger { get; }
	}
}
