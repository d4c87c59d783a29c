using Rebex.Net.Tls13;

namespace pririvia
{
	/// <summary>
	/// Encrypts the inner plaintext of a TLS 1.3 record.
	/// </summary>
	internal interface oihmz : npesy
	{
		MessageLength ivzqc { get; }

		int xvebf(tzply<byte> p0, tzply<byte> p1, tzply<byte> p2, tzply<byte> p3, AeadAdditionalData p4);
	}
}
