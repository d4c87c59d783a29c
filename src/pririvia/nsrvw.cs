namespace pririvia
{
	internal enum nsrvw
	{
		fhpwz = 0,
		wmmao = 1,
		klagi = 2,
		WithoutRoot = 0,
		LeafOnly = 1,
		CurrentChain = 2,
		WithRoot = 3,
		SkipRootIfNotUniqueForPublicKey = 0,
		JustLeaf = 1,
		FullChain = 2,
		FullChainWithRootCertificateIfSupported = 3
	}
}
