using Rebex.Net.Tls13;

namespace pririvia
{
	/// <summary>
	/// Decrypts the encrypted record of TLS 1.3 and checks its tag.
	/// </summary>
	internal interface otnfj : npesy
	{
		MessageLength ivzqc { get; }

		int gdahg(ArraySlice<byte> p0, ArraySlice<byte> p1, ArraySlice<byte> p2, AuthTag p3, AeadAdditionalData p4);
	}
}
