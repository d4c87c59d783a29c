namespace pririvia
{
	internal enum vqcoy : byte
	{
		X509 = 0,
		nhses = 0,
		OpenPGP = 1,
		RawPublicKey = 2,
		evbop = 2
	}
}
