namespace pririvia
{
	/// <summary>
	/// The Diffie-Hellman groups of 2048 to 8192 bits.
	/// </summary>
	internal enum wgapn
	{
		gowmg = 2048,
		twlks = 3072,
		zfwep = 4096,
		ddoyt = 6144,
		zpqqc = 8192
	}
}
