namespace Rebex.Net.Tls13.CryptoProtocol
{
	internal enum KeyUpdateRequest : byte
	{
		UpdateNotRequested = 0,
		UpdateRequested = 1
	}
}
