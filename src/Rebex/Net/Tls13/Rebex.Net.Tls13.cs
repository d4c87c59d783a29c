/*
 * TLS 1.3 cipher suite wire codes, plus internal key-schedule stages and pre-shared-key exchange
 * modes.
 */
using System.Reflection;

namespace Rebex.Net.Tls13
{
	/// <summary>
	/// Backed by ushort to match the two-byte field; 4865 is 0x1301, the first code in the 0x13xx
	/// range.
	/// </summary>
	internal enum StandardCipherSuite : ushort
	{
		None = 0,
		TLS_AES_128_GCM_SHA256 = 4865,
		TLS_AES_256_GCM_SHA384 = 4866,
		TLS_CHACHA20_POLY1305_SHA256 = 4867,
		TLS_AES_128_CCM_SHA256 = 4868,
		TLS_AES_128_CCM_8_SHA256 = 4869
	}
}

namespace Rebex.Net.Tls13.CryptoServices.KeySchedule
{
	[Obfuscation(Exclude = true)]
	internal enum KeyScheduleType
	{
		None = 0,
		EarlyData = 1,
		Handshake = 2,
		Application = 3,
		HandshakeLimited = 4,
		HandshakeWithAppSecretsEncryptor = 5
	}
}

namespace Rebex.Net.Tls13.HandshakeProtocol.Extensions
{
	[Obfuscation(Exclude = true)]
	internal enum PskKeyExchangeMode : byte
	{
		psk_ke = 0,
		psk_dhe_ke = 1
	}
}
