namespace pririvia
{
	/// <summary>
	/// The cache of TLS 1.3 sessions that a server shares between its connections.
	/// </summary>
	internal interface zcjtj
	{
	}
}
