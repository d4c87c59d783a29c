using Rebex.Net.Tls13;

namespace pririvia
{
	/// <summary>
	/// Encrypts the inner plaintext of a TLS 1.3 record.
	/// </summary>
	internal interface oihmz : npesy
	{
		MessageLength ivzqc { get; }

		int xvebf(ArraySlice<byte> p0, ArraySlice<byte> p1, ArraySlice<byte> p2, ArraySlice<byte> p3, AeadAdditionalData p4);
	}
}
