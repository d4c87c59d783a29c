namespace Rebex.Net
{
	/// <summary>
	/// Specifies which certificates of the chain are sent along with the end-entity (leaf) certificate.
	/// </summary>
	public enum TlsCertificateChainMode
	{
		/// <summary>
		/// The chain without its root certificate.
		/// </summary>
		WithoutRoot = 0,

		/// <summary>
		/// The end-entity (leaf) certificate alone.
		/// </summary>
		LeafOnly = 1,

		/// <summary>
		/// The chain as supplied.
		/// </summary>
		SuppliedChain = 2
	}
}
