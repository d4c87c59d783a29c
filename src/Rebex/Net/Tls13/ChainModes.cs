namespace Rebex.Net.Tls13
{
	/// <summary>
	/// Which certificates of a chain go into a TLS 1.3 Certificate message.
	/// </summary>
	internal enum ChainModes
	{
		/// <summary>
		/// The chain without its root certificate; a chain of the leaf alone stays whole.
		/// </summary>
		SkipRootIfNotUniqueForPublicKey = 0,

		/// <summary>
		/// The leaf certificate alone.
		/// </summary>
		JustLeaf = 1,

		/// <summary>
		/// Every certificate of the chain.
		/// </summary>
		FullChain = 2,

		/// <summary>
		/// Every certificate of the chain, which must end in a root certificate.
		/// </summary>
		FullChainWithRootCertificateIfSupported = 3
	}
}
