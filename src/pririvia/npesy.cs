using Rebex.Net.Tls13;

namespace pririvia
{
	/// <summary>
	/// The buffers of a record protection: the traffic IV, the per-record nonce made from it and the
	/// additional data of the AEAD.
	/// </summary>
	internal interface npesy
	{
		ArraySlice<byte> swrlq { get; }

		ArraySlice<byte> lhnju { get; }

		SecureBuffer kszpc();
	}
}
