namespace Rebex.Net.Tls13.CryptoProtocol
{
	internal enum LegacyExtensionType : ushort
	{
		ECPointFormats = 11,
		RenegotiationInfo = 65281
	}
}
