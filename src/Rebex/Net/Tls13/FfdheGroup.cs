namespace Rebex.Net.Tls13
{
	/// <summary>
	/// The finite field Diffie-Hellman groups of RFC 7919, with the code points of their named groups.
	/// </summary>
	internal enum FfdheGroup : ushort
	{
		None = 0,
		Ffdhe2048 = 256,
		Ffdhe3072 = 257,
		Ffdhe4096 = 258,
		Ffdhe6144 = 259,
		Ffdhe8192 = 260
	}
}
